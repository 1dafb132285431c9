/*
 * Builds lookup caches from the runtime skin list and answers queries that map between skin ids,
 * monster ids, skin types and ownership. GetInstance lazily creates one shared manager, runs Init
 * and registers it with MainController. MonsterSkinDataUpdated must run before any lookup, because
 * both dictionaries stay null until the first rebuild. Ownership queries read the user's owned
 * skin ids directly from runtime data each time rather than caching them.
 */
using System;
using System.Collections.Generic;
using GameJSON;

using Object = UnityEngine.Object;

public partial class MonsterSkinManager : IManager
{
	//---------------------------------------------------------------
	static MonsterSkinManager _instance = null;

	Dictionary<int, MonsterSkinInfo> _monsterSkinInfos = null;
	/// <summary>
	/// Each list keeps the order of the runtime skin data, so a skin's list index plus one equals
	/// its skinType.
	/// </summary>
	Dictionary<int, List<MonsterSkinInfo>> _monsterSkinInfosGroupedByMonster = null;	//monster monsterId -> skinInfos

	//---------------------------------------------------------------
	MonsterSkinManager(){}

	//@override IManager.GetInstance
	public static MonsterSkinManager GetInstance ()
	{
		if (_instance != null) {
			return _instance;
		}
		
		_instance = new MonsterSkinManager ();
		_instance.Init ();
		MainController.GetInstance ().AddLogic (_instance);
		
		return _instance;
	}

	//@override IManager.ReleaseInstance
	public static void ReleaseInstance ()
	{
		_instance = null;
	}
	//@override IManager.ClassType
	public Type ClassType ()
	{
		return GetType ();
	}

	//@override IManager.SaveAllToDisk
	public void SaveAllToDisk()
	{
	}
	//@override IManager.LoadAllFromDisk
	public void LoadAllFromDisk()
	{
	}
	//@override IManager.MUpdate
	public void MUpdate(float deltaTime)
	{
	}
	
	//@override IManager.GetFlag
	public MainController.Flag GetFlag()
	{
		return MainController.Flag.kFlag_None;
	}
	
	public void Init()
	{
	}
	
	private void Start()
	{
	}

	//implementation
	public void MonsterSkinDataUpdated()
	{
		// Rebuild entry point; call it whenever Game.runtimeData.monsterSkins changes.
		UpdateCache ();
	}

	#region interface

	void UpdateCache()
	{
		if (_monsterSkinInfos == null) {
			_monsterSkinInfos = new Dictionary<int, MonsterSkinInfo>();
		}

		if (_monsterSkinInfosGroupedByMonster == null) {
			_monsterSkinInfosGroupedByMonster = new Dictionary<int, List<MonsterSkinInfo>>();
		}

		// Both caches are emptied and rebuilt from scratch, so skins missing from the new data
		// disappear from every lookup.
		_monsterSkinInfos.Clear();
		_monsterSkinInfosGroupedByMonster.Clear();

		foreach (MonsterSkin skin in Game.runtimeData.monsterSkins) {
			MonsterSkinInfo skinInfo = new MonsterSkinInfo(skin.skinId);

			skinInfo.monsterId 	= skin.monsterId;
			skinInfo.width 		= skin.width;
			skinInfo.height 	= skin.height;
			// Out-of-range shadow types are pulled into 1..6, e.g. 0 becomes 1 and 9 becomes 6.
			skinInfo.shadowType = UnityEngine.Mathf.Clamp(skin.shadowType, 1, 6);
			skinInfo.shadowOffsetX = skin.shadowOffsetX;
			skinInfo.shadowOffsetY = skin.shadowOffsetY;

			skinInfo.leaderSkill = skin.leaderSkill;
			skinInfo.normalSkill = skin.normalSkill;

			skinInfo.normalSkillId2 = skin.normalSkillId2;

			skinInfo.minCardHP = skin.minCardHP;
			skinInfo.maxCardHP = skin.maxCardHP;
			
			skinInfo.minCardAttack = skin.minCardAttack;
			skinInfo.maxCardAttack = skin.maxCardAttack;
			
			skinInfo.minCardRecover = skin.minCardRecover;
			skinInfo.maxCardRecover = skin.maxCardRecover;

			skinInfo.isSpinSkin = skin.isSpinSkin;
			skinInfo.effectType = skin.effectType;

			// Dictionary.Add throws on a repeated skin id, stopping the rebuild with the caches
			// only partly filled.
			_monsterSkinInfos.Add (skinInfo.skinUid, skinInfo);
			
			List<MonsterSkinInfo> infoList = null;
			if (_monsterSkinInfosGroupedByMonster.ContainsKey(skinInfo.monsterId)) {
				infoList = _monsterSkinInfosGroupedByMonster[skinInfo.monsterId];
			}
			if (infoList == null) {
				infoList = new List<MonsterSkinInfo>();
				_monsterSkinInfosGroupedByMonster.Add(skinInfo.monsterId, infoList);
			}
			infoList.Add (skinInfo);

			// Uses the count after adding, so a monster's first skin gets S1 and its second S2; S0
			// is never assigned here.
			skinInfo.skinType = (MonsterSkinInfo.Type)infoList.Count;
		}
	}

	public MonsterSkinInfo GetSkinInfoWithSkinId(int skinId)
	{
		if (_monsterSkinInfos.ContainsKey (skinId)) {
			return _monsterSkinInfos[skinId];
		}
		return null;
	}

	/// <summary>
	/// Returns null rather than an empty array when the monster has no skins.
	/// </summary>
	public int[] GetSkinIdsOfMonsterId(int monsterId)
	{
		List<MonsterSkinInfo> infoList = null;
		if (_monsterSkinInfosGroupedByMonster.ContainsKey(monsterId)) {
			infoList = _monsterSkinInfosGroupedByMonster[monsterId];
		}
		if (infoList != null) {
			int[] skinIds = new int[infoList.Count];
			for (int i=0; i<infoList.Count; i++) {
				skinIds[i] = infoList[i].skinUid;
			}
			return skinIds;
		}
		return null;
	}

	public int GetMonsterIdWithSkinId(int skinId)
	{
		MonsterSkinInfo skinInfo = null;
		if (_monsterSkinInfos.ContainsKey(skinId)) {
			skinInfo = _monsterSkinInfos[skinId];
		}
		if (skinInfo != null) {
			return skinInfo.monsterId;
		}
		// 0 stands for an unknown skin id.
		return 0;
	}

	public MonsterSkinInfo.Type GetSkinTypeWithSkinId(int skinId)
	{
		MonsterSkinInfo skinInfo = null;
		if (_monsterSkinInfos.ContainsKey(skinId)) {
			skinInfo = _monsterSkinInfos[skinId];
		}
		if (skinInfo != null) {
			return skinInfo.skinType;
		}
		// Unknown skin ids report S0, the same value a skinInfo holds before any rebuild.
		return MonsterSkinInfo.Type.S0;
	}

	public int GetSkinIdWithMonsterIdAndSkinType(int monsterId, MonsterSkinInfo.Type type)
	{
		int typeInt = (int)type;

		// S0 is treated as having no skin and always maps to skin id 0.
		if (typeInt == 0) {
			return 0;
		}

		List<MonsterSkinInfo> infoList = null;
		if (_monsterSkinInfosGroupedByMonster.ContainsKey(monsterId)) {
			infoList = _monsterSkinInfosGroupedByMonster[monsterId];
		}
		
		// typeInt is 1-based: with three skins, S2 returns infoList[1]; asking for S3 when only
		// two exist returns 0.
		if (infoList != null && typeInt <= infoList.Count) {
			return infoList[typeInt-1].skinUid;
		}
		return 0;
	}
	
	public int GetSkinIconIdWithMonsterId(int monsterId, MonsterSkinInfo.Type type)
	{
		int skinId = GetSkinIdWithMonsterIdAndSkinType(monsterId, type);
		if (skinId > 0) {
			return GetSkinIconIdWithSkinId(skinId);
		}
		// With no matching skin the monster id itself is used as the icon id.
		return monsterId;
	}

	public int GetSkinIconIdWithSkinId(int skinId)
	{
		// Skin-derived ids add a fixed 6000 offset, e.g. skin 12 gives 6012; the texture and
		// monster-id variants below use the same offset.
		return 6000 + skinId;
	}

	public int GetSkinTextureIdWithSkinId(int skinId)
	{
		return 6000 + skinId;
	}

	public int GetSkinMonsterIdWithSkinId(int skinId)
	{
		return 6000 + skinId;
	}

	public int[] GetOwnedSkinIds()
	{
		return Game.runtimeData.user.ownedSkinId;
	}

	public int[] GetOwnedSkinIdsOfMonsterId(int monsterId)
	{
		// Monsters unknown to Game.database return null before ownership is checked.
		if (!Game.database.monsters.ContainsKey(monsterId)) {
			return null;
		}

		//no skin at all
		if (Game.runtimeData.user.ownedSkinId == null || Game.runtimeData.user.ownedSkinId.Length == 0) {
			return null;
		}

		List<MonsterSkinInfo> skinInfos = null;
		if (_monsterSkinInfosGroupedByMonster.ContainsKey (monsterId)) {
			skinInfos = _monsterSkinInfosGroupedByMonster[monsterId];
		} 
		if (skinInfos != null && skinInfos.Count > 0) {
			List<int> ids = new List<int>();
			// Owned ids come out in cache order, and null is returned instead of an empty array
			// when none are owned.
			foreach (MonsterSkinInfo skinInfo in skinInfos) {
				int skinUid = skinInfo.skinUid;
				if (IsSkinOwned(skinUid)) {
					ids.Add(skinUid);
				}
			}
			if (ids.Count > 0) {
				return ids.ToArray();
			}
		}

		return null;
	}

	public bool IsSkinOwned(int skinId)
	{
		// A null owned list counts as owning nothing.
		if (GetOwnedSkinIds () != null && GetOwnedSkinIds().Contains(skinId)) {
			return true;
		}
		return false;
	}
	#endregion
}
