/*
 * Lazily created singleton for profiling support: it builds text reports of app configuration,
 * joins stored texture report lines, and through the nested TextureInfo estimates texture memory
 * and grades it by color. CoroutineHelper passes itself in through SetCoroutineHelper on Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

namespace TOSProfiler
{
	public class ProfilerController {
		/// <summary>
		/// Wraps a Texture2D and derives its name, format, estimated size in KB, bits per pixel and
		/// a color code for reports.
		/// </summary>
		private class TextureInfo {
			public Texture2D texture;

			public TextureInfo(Texture2D texture) {
                this.texture = texture;
			}

			public string name {
				get { return texture.name; }
			}

			public TextureFormat format {
				get { return texture.format; }
			}

			public int memory {
				get {
					if (texture != null) {
						// Size in KB = width * height * bits per pixel / 8 / 1024, floored; a 1024
						// x 1024 RGBA32 texture gives 1024 * 1024 * 32 / 8 / 1024 = 4096.
						return Mathf.FloorToInt(((float)texture.width * (float)texture.height * pixelBit / 8f / 1024f));
					} else {
						Debug.LogError("ProfilerController+TextureLog :: Unable to retrieve Texture Width/Height. Texture is null.");
						return 0;
					}
				}
			}

			public float pixelBit {
				get {
					// Bits per pixel by format; formats not listed fall through to 0, which makes
					// memory 0.
					switch(this.format) {
					case TextureFormat.Alpha8:
					case TextureFormat.ATC_RGBA8:
						return 8;
					case TextureFormat.ARGB4444:
					case TextureFormat.RGB565:
					case TextureFormat.RGBA4444:
						return 16;
					case TextureFormat.RGB24:
						return 24;
					case TextureFormat.RGBA32:
					case TextureFormat.ARGB32:
					case TextureFormat.BGRA32:
						return 32;
					case TextureFormat.DXT1:
					case TextureFormat.DXT5:
						return 0;
					case TextureFormat.PVRTC_RGB2:
					case TextureFormat.PVRTC_RGBA2:
						return 2;
					case TextureFormat.PVRTC_RGB4:
					case TextureFormat.PVRTC_RGBA4:
					case TextureFormat.ETC_RGB4:
					case TextureFormat.ATC_RGB4:
						return 4;
					}
					return 0;
				}
			}

			public string formatString {
				get {
					return format.ToString();
				}
			}

			public string colorCode {
				get {
					string outputString = "#FFFFFF";
					// Thresholds are checked from largest down and the first match wins: 4096 KB
					// or more gives #ff0000, then 2048, 1024, 512 and 256 KB give the next codes,
					// and below 256 KB stays #FFFFFF; a 512 x 512 RGB565 texture, 512 KB, gets
					// #71ff74.
					if (memory >= (1024 * 4)) { outputString = "#ff0000"; }
					else if (memory >= (1024 * 2)) { outputString = "#ff5858"; }
					else if (memory >= 1024) { outputString = "#fdff58"; }
					else if (memory >= 512) { outputString = "#71ff74"; }
					else if (memory >= 256) { outputString = "#83fff5"; }
					return outputString;
				}
			}

			public string memoryString {
				get { return Common.number(memory); }
			}
		}

		private static ProfilerController mySingleton = null;
		public WeakReference myDelegate;
		public ICoroutineHelper myCoRoHelper;

		private List<string> listOfSerializedTextureReport = new List<string>();

        public ProfilerController()
        {
			
		}

		public static ProfilerController Singleton {
			get {
				// Created on first access and reused after, so every caller shares one instance
				// and its report list.
				if(mySingleton == null) {
					mySingleton = new ProfilerController();
				}
				return mySingleton;
			}
		}

		public void SetCoroutineHelper( ICoroutineHelper crh ) {

		}

		public static void NotifyTestScenarioChange(IProfilingDelegate delegateToProfiler) {

		}

		public void SubmitToServer() {

		}

		private string GetStoredWatchDog()
		{
			// Writes a header of app name, namespace, platform, locale, version, tutorial and hash
			// versions and social and ad service IDs to Watchdog, then returns what
			// Watchdog.Flush(false) gives back.
			Watchdog.Log("<color=#99ccffff>\n*** App Name: " + Core.Config.Application_Name + 
						 "\n*** App Namespace: " + Core.Config.NAME_SPACE + 
						 "\n*** Platform: " + Native.SystemInformation.Platform + " " + Native.SystemInformation.PlatformVersion + "</color>" + 
						 "\n*** Locale: " + Core.Config.defaultLocale +
						 "\n*** Version: " + Core.Config.VERSION + "." + Core.Config.REVISION +
						 "\n*** Tutorial Version: " + Core.Config.TUTORIAL_VERSION +
						 "\n*** Hash Version: " + Core.Config.HASH_VERSION +
						 "\n*** Facebook App Id: " + Core.Config.FB_AppId + " (" + Core.Config.FB_AppNamespace + ")" +
						 "\n*** Twitter App Id: " + Core.Config.TW_ConsumerKey +
						 "\n*** Weibo App Id: " + Core.Config.WB_AppId +
						 "\n*** Google AdWords Conversion: " + Core.Config.Google_ConversionId + "</color>" +
						 "\n");
			return Watchdog.Flush(false);
		}

		private string GetStoredProfilingData()
		{
			StringBuilder sb = new StringBuilder();
			// A plain-text subset of the same header: name, namespace, platform and version, one
			// per line.
			sb.AppendLine("App Name: " + Core.Config.Application_Name);
			sb.AppendLine("App Namespace: " + Core.Config.NAME_SPACE);
			sb.AppendLine("Platform: " + Native.SystemInformation.Platform + " " + Native.SystemInformation.PlatformVersion);
			sb.AppendLine("Version: " + Core.Config.VERSION + "." + Core.Config.REVISION);
			return sb.ToString();
		}

		private string GetTextureReport()
		{
			StringBuilder sb = new StringBuilder();
			// Each stored report becomes one line; an empty list gives an empty string.
			listOfSerializedTextureReport.ForEach(_report => sb.AppendLine(_report));
			return sb.ToString();
		}

		public int LogTexture() {
			// Returns the number of stored texture reports; it reads no textures itself.
			return listOfSerializedTextureReport.Count;
		}
	}
}
