/*
 * Exposes float values from the native library "tosafe" through static P/Invoke calls, one per
 * value; nothing is cached here, so each call goes into native code again.
 */
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Has no state; a missing library or entry point shows up as DllNotFoundException or
/// EntryPointNotFoundException on the first call.
/// </summary>
public class MConst

{
	[DllImport("tosafe")]
	public static extern float constF1();

	[DllImport("tosafe")]
	public static extern float constF2();

	[DllImport("tosafe")]
	public static extern float constF3();

	[DllImport("tosafe")]
	public static extern float constF4();

	[DllImport("tosafe")]
	public static extern float constF5();

	[DllImport("tosafe")]
	public static extern float constF6();

	[DllImport("tosafe")]
	public static extern float constF7();

  [DllImport("tosafe")]
  public static extern float constF15();

	[DllImport("tosafe")]
	public static extern float constF0_25();
	
	[DllImport("tosafe")]
	public static extern float constF0_3();
}
