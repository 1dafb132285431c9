/*
 * Declares a callback that takes an integer info type and a string.
 */
using UnityEngine;

namespace tss
{
	public interface TssInfoReceiver
	{
		void onReceive(int tssInfoType, string info);
	}
}
