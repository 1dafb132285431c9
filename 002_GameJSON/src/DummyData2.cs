/*
 * Implements the DummyData accessors by giving each property a fixed index in the inherited
 * mxByte4 array. Each accessor reads or writes that index with getFloat/getInt or setFloat/setInt.
 * Four setters also copy their value into a second index that no getter in this class reads. The
 * index layout differs from the other DummyData subclasses shown here.
 */
using UnityEngine;
using System;

public class DummyData2 : DummyData {

	/// <summary>
	/// Slot indices into mxByte4. Every index the accessors use is distinct, so writing one
	/// property never changes another. The largest index used is 56, so mxByte4 needs at least 57
	/// entries.
	/// </summary>
	private const int Q_ = 38;
	private const int W_ = 45;
	private const int E_ = 52;
	private const int R_ = 40;
	private const int A1_ = 56;
	private const int S_ = 4;
	private const int D_ = 54;
	private const int F_ = 7;
	private const int A2_ = 16;
	private const int G_ = 27;
	private const int H_ = 21;
	private const int Z_ = 32;
	private const int X_ = 39;
	private const int C_ = 41;
	private const int V_ = 17;
	private const int B_ = 18;
	private const int N_ = 55;
	private const int M_ = 23;
	private const int A = 51;
	private const int S = 15;
	private const int D = 35;
	private const int F = 31;
	private const int G = 6;
	private const int H = 5;


	protected override float GetTimeBarCountDownTime()
	{
		return mxByte4[Q_].getFloat();
	}
	
	protected override void SetTimeBarCountDownTime(float val) 
	{
		mxByte4[Q_].setFloat(val);
	}

	protected override float GetOriTimeBarCountDownTime() {
		return mxByte4[W_].getFloat();
	}
	
	/// <summary>
	/// Writes the value to both W_ (45) and D (35). The getter reads only slot 45, so after
	/// SetOriTimeBarCountDownTime(30f) both slots hold 30 and the getter returns 30.
	/// </summary>
	protected override void SetOriTimeBarCountDownTime(float val) {
		mxByte4[W_].setFloat(val);
		mxByte4[D].setFloat(val);
	}
	
	
	/// <summary>
	/// Builds a new OBDEZA.MFloatParam from the float at E_ on every call. The wrapper holds only
	/// that float, so changing it does not alter slot 52.
	/// </summary>
	protected override OBDEZA.MFloatParam GetComboDamageMultiplier()
	{
		return new OBDEZA.MFloatParam(mxByte4[E_].getFloat());
	}
	
	/// <summary>
	/// Only val.Value is kept; it is written to E_ (52) and then to F (31).
	/// </summary>
	protected override void SetComboDamageMultiplier(OBDEZA.MFloatParam val) {
		mxByte4[E_].setFloat(val.Value);
		mxByte4[F].setFloat(val.Value);
	}
	
	protected override float GetComboHeartMultiplier()
	{
		return mxByte4[R_].getFloat();
	}
	
	protected override void SetComboHeartMultiplier(float val) {
		mxByte4[R_].setFloat(val);
	}
	
	

	/// <summary>
	/// Most integer properties from here on use one slot each through getInt/setInt. SetErrorCode
	/// is the only integer setter that also writes a second slot.
	/// </summary>
	protected override Int32 GetComboTextCounter() {
		return mxByte4[A1_].getInt();
		
	}
	
	protected override void SetComboTextCounter(Int32 val) {
		mxByte4[A1_].setInt(val);
	}
	
	protected override Int32 GetComboTextDisplayNum() {
		return mxByte4[S_].getInt();
		
	}
	
	protected override void SetComboTextDisplayNum(Int32 val) {
		mxByte4[S_].setInt(val);
	}
	
	protected override Int32 GetHaveMoved() {
		return mxByte4[D_].getInt();
		
	}
	
	protected override void SetHaveMoved(Int32 val) {
		mxByte4[D_].setInt(val);
	}
	
	protected override Int32 GetTimeBarStarted() {
		return mxByte4[F_].getInt();
		
	}
	
	protected override void SetTimeBarStarted(Int32 val) {
		mxByte4[F_].setInt(val);
	}
	
	protected override Int32 GetIsFreeToMoveWithinTime() {
		return mxByte4[A2_].getInt();
		
	}
	
	protected override void SetIsFreeToMoveWithinTime(Int32 val) {
		mxByte4[A2_].setInt(val);
	}
	
	
	protected override Int32 GetNumGemAteCounter() {
		return mxByte4[G_].getInt();
		
	}
	
	protected override void SetNumGemAteCounter(Int32 val) {
		mxByte4[G_].setInt(val);
	}
	
	protected override float GetLv2GemComboFactor()
	{
		return mxByte4[H_].getFloat();
	}
	
	/// <summary>
	/// Writes H_ (21) and G (6). GetLv2GemComboFactor reads slot 21 only.
	/// </summary>
	protected override void SetLv2GemComboFactor(float val) {
		mxByte4[H_].setFloat(val);
		mxByte4[G].setFloat(val);
	}
	
	
	protected override Int32 GetCurrentBattleZoneIndex() {
		return mxByte4[Z_].getInt();
		
	}
	
	protected override void SetCurrentBattleZoneIndex(Int32 val) {
		mxByte4[Z_].setInt(val);
	}
	
	protected override Int32 GetTotalBattleZone() {
		return mxByte4[X_].getInt();
		
	}
	
	protected override void SetTotalBattleZone(Int32 val) {
		mxByte4[X_].setInt(val);
	}
	
	
	
	protected override Int32 GetForceAttackAllEnemy() {
		return mxByte4[C_].getInt();
		
	}
	
	protected override void SetForceAttackAllEnemy(Int32 val) {
		mxByte4[C_].setInt(val);
	}
	
	


	protected override Int32 GetCurrentWaveIndex1() {
		return mxByte4[V_].getInt();
		
	}
	
	protected override void SetCurrentWaveIndex1(Int32 val) {
		mxByte4[V_].setInt(val);
	}

	
	
	
	protected override Int32 GetErrorCode() {
		return mxByte4[B_].getInt();
		
	}
	
	/// <summary>
	/// Stores the code at B_ (18) and H (5). After SetErrorCode(5), GetErrorCode returns 5 from
	/// slot 18.
	/// </summary>
	protected override void SetErrorCode(Int32 val) {
		mxByte4[B_].setInt(val);
		mxByte4[H].setInt(val);
	}
	
}
