/*
 * Forwards conversion and remarketing pings to native plugin calls only when running on Android.
 * On every other platform both methods do nothing.
 */
using UnityEngine;

namespace Google {
	public class AdWords {
		
		public static void ConversionPing(string conversionId, string label, string value = "0")
		{
			if (Application.platform == RuntimePlatform.Android) {
				NativePlugins.GCT_ConversionPing(conversionId, label, value);
			}
		}
		
		public static void RemarketingPing(string conversionId, string label, string screenName)
		{
			if (Application.platform == RuntimePlatform.Android) {
				NativePlugins.GCT_RecordRemarketingPing(conversionId, label, screenName);
			}
		}
		
	}
}
