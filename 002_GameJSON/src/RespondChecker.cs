/*
 * Turns a server response into either built-in handling or a call to the caller's validator.
 * Validate deserializes the body into T, reads the respond code from it as BaseJson, checks the
 * response hash, then switches on the code. Error, update, maintenance, captcha and ban codes show
 * dialogs and may resend the original request. Unlisted codes, including 1, go to the validator,
 * and the last code seen is kept in lastRespondCode.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using GameJSON;
using Native;
using JsonFx.Json;

public partial class RespondChecker {
	public RespondChecker() {
	}
	
	/// <summary>
	/// Starts at 2, the same code Validate assumes when a response cannot be read.
	/// </summary>
	public static int lastRespondCode = 2;
	
	public static void Validate<T>(URLRequest request, System.Action<int, T> validator) {
		// default code
		int code = 2;
		T json = default(T);
		BaseJson baseJson = null;
		
		// Any failure while reading, including a T that does not derive from BaseJson, leaves code
		// at 2 with an empty BaseJson, and that routes to Game.NetworkFailed.
		try {
			Watchdog.Log("*** RespondChecker : Validate -> Deserialize<" + typeof(T) + ">() ***");
			json = JsonReader.Deserialize<T>(request.RespondText);
			baseJson = json as BaseJson;
			Watchdog.Log("*** RespondChecker : Validate -> Deserialize<" + typeof(T) + ">() End ***");
			code = baseJson.respond;
			Watchdog.Log("*** RespondChecker : Json Validation -> Deserialize<" + typeof(T) + ">() ***");
			string hash = Crypto.MD5(request.RespondText);

			Game.CalcRespond(request.hash, hash, request.basePath);
			Watchdog.Log("*** RespondChecker : Json Validation -> Deserialize<" + typeof(T) + ">() End ***");
		} catch(Exception e) {
			Watchdog.LogError("*** RespondChecker : Validate -> Deserialize<" + typeof(T) + ">() Error! " + e.ToString() + "***");
			Watchdog.LogError(request.RespondCode + "\n" + request.RespondText);
			baseJson = new BaseJson();
		}
		
		Watchdog.Log("RespondChecker: #" + code);

		// Recorded before the WithoutHandle override, so it keeps the server's own code.
		RespondChecker.lastRespondCode = code;

		// For requests without handling, every code except 1 becomes 7 and falls to the validator,
		// which still receives baseJson.respond rather than 7.
		if (code != 1 && request.WithoutHandle) {
			code = 7;
		}

		if (baseJson.imgDisplayLink != null) {
			string[] urls = baseJson.imgDisplayLink;
			Game.SetMaintanceDownloadImage(urls);
		}

		// Reset before the switch; only case 6 sets the maintenance image again.
		LoadingDialogImageManager.GetInstance().currentType = LoadingDialogImageManager.LoadingImageType.LOADING_NONE;
		
		switch (code) {
			case -1:
				// The only button quits the app.
				Game.restoreOnResume = false;
			Game.runtimeData.enterGameplayLoadingFlag=false;
				DialogBuilder globaldialog = new DialogBuilder();
				globaldialog.AddButton(Locale.t("LABEL_OK"), () => { Application.Quit(); }, close: true);
				globaldialog.Show();
				break;
			
			// 一般性錯誤
			case 0:
				Game.restoreOnResume = false;
			Game.runtimeData.enterGameplayLoadingFlag=false;
				DialogBuilder generalErrorDialog = new DialogBuilder();
				generalErrorDialog.SetTitle(Locale.t("DIALOG_135") + " #" + code);
				generalErrorDialog.SetMessage(Locale.t("DIALOG_155"));
				// Retrying clears the lobby and tutorial state, ends restored gameplay, logs in
				// again, and then returns to the world map after the announcements.
				generalErrorDialog.AddButton(Locale.t("LABEL_143"), () => {
					MenuLayer.dataUpdateBlock = false;
                    TutorialController.currentStepIndex = 0;
					RestoreGameplay.End();
					Game.NetworkWaiting(null);
					Game.Login(() => {
						Game.NetworkCompleted(null);
                        Core.ShowAnnouncemnetAndMessage(() => {
                            ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
                        });
                        
					});
				});
				generalErrorDialog.Show();
				MPLobbyLogic.GetInstance().Disconnect();
				break;
			
			case 2: // 紀錄解密出來的SESSION並驗證。
			case 8: // 被封鎖
			case 9: // 跑馬燈
			case 10:
				// Codes 2, 8, 9 and 10 get no dialog here and go straight to Game.NetworkFailed.
				Game.NetworkFailed(request);
				break;
			
			// 系統自動更新
			case 3:
				Game.restoreOnResume = false;
			Game.runtimeData.enterGameplayLoadingFlag=false;
				DialogBuilder systemUpdateDialog = new DialogBuilder();
				systemUpdateDialog.SetTitle(Locale.t("DIALOG_162") + "#" + code);
				systemUpdateDialog.AddButton(Locale.t("LABEL_143"), () => { TutorialController.currentStepIndex = 0; MenuLayer.dataUpdateBlock = false; Core.DailyUpdate(true); });
				systemUpdateDialog.Show();
				MPLobbyLogic.GetInstance().Disconnect();
				break;
			
			// 系統升級
			case 4:
				Game.restoreOnResume = false;
				Game.runtimeData.enterGameplayLoadingFlag=false;
				DialogBuilder systemUpgradeDialog = new DialogBuilder();
			systemUpgradeDialog.SetTitle(Locale.t("DIALOG_86") + "#" + code);
			systemUpgradeDialog.SetMessage(Locale.t("DIALOG_88"));
			// These buttons use close: false, so the dialog stays up after the URL is opened.
			systemUpgradeDialog.AddButton(Locale.t("DIALOG_89"), () => Application.OpenURL(baseJson.url), close: false);
			
			if (!string.IsNullOrEmpty(baseJson.appUpdateGuideUrl)) {
				systemUpgradeDialog.AddButton(Locale.t("DIALOG_1077"), () => Application.OpenURL(baseJson.appUpdateGuideUrl), close: false);
			}
			                                  
			systemUpgradeDialog.Show();
			systemUpgradeDialog.SetTitle(Locale.t("DIALOG_135") + " #" + code);
			MPLobbyLogic.GetInstance().Disconnect();
			break;
			
			// TOKEN過期
			case 5:
			DialogBuilder loginFailDialog = new DialogBuilder();
			loginFailDialog.SetTitle(Locale.t("DIALOG_317") + "#" + code);
			loginFailDialog.SetMessage(baseJson.errorMessage);
			loginFailDialog.AddButton(Locale.t("LABEL_OK"), () => {
				// Restored gameplay is ended only when a game is in progress; either way the view
				// returns to the world map.
				if (Game.runtimeData.inGamePlay) {
					RestoreGameplay.End();
				}
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
			});
			loginFailDialog.Show();
			break;
			
			// 維護
			case 6:
				// The resend is scheduled before the dialog is built and does not wait for the
				// player. wait is scaled by 1000, so wait 30 gives the timer 30000, after which
				// the same request is sent again.
				Timer.Create((double)(baseJson.wait * 1000f), (timeout) => {
					LoadingDialogImageManager.GetInstance().currentType = LoadingDialogImageManager.LoadingImageType.LOADING_NONE;
					if (request.RetryShowTips) {
						Game.ShowHints();
					}
					if (request.RetryShowLoading) {
						Game.NetworkWaiting(null);
					}
					request.Send();
				}, false).Run();
				
				DialogBuilder gameMaintenanceDialog = new DialogBuilder();
				gameMaintenanceDialog.SetTitle(Locale.t("DIALOG_317") + "#" + code);
				gameMaintenanceDialog.SetScrollText(baseJson.errorMessage, true);
				LoadingDialogImageManager.GetInstance().currentType = LoadingDialogImageManager.LoadingImageType.LOADING_MAINTANCE;
				if(!string.IsNullOrEmpty(baseJson.url)){
					string getURL = baseJson.url;
					string label = Locale.t("LABEL_417");
					if(!string.IsNullOrEmpty(baseJson.buttonLabel)){
						label = baseJson.buttonLabel;
					}
					gameMaintenanceDialog.AddButton(label, () => { Application.OpenURL(getURL); }, close: false);
				}
				gameMaintenanceDialog.Show();
				MPLobbyLogic.GetInstance().Disconnect();
				break;
			case 11:
				Game.restoreOnResume = false;
				Game.runtimeData.enterGameplayLoadingFlag=false;
				DialogBuilder configNotValid = new DialogBuilder();
				configNotValid.SetTitle(Locale.t("DIALOG_151") + "#" + code);
				// Logs out on OK.
				configNotValid.AddButton(Locale.t("LABEL_OK"), Game.Logout, close: true);
				configNotValid.Show();
				MPLobbyLogic.GetInstance().Disconnect();
				break;
			
			// 可能會比號防護中
			case 16:
				DialogBuilder captchaProtectionDialog = new DialogBuilder();
				captchaProtectionDialog.SetTitle(Locale.t("DIALOG_346") + "#" + code);
				captchaProtectionDialog.SetMessage(baseJson.captchaMessage);
				captchaProtectionDialog.AddCaptchaImage(baseJson.captchaImage);
				captchaProtectionDialog.AddInputBox(string.Empty);
				// OK also waits baseJson.wait × 1000, then resends with the typed captcha,
				// replacing any earlier captcha and removing refresh.
				captchaProtectionDialog.AddButton(Locale.t("LABEL_OK"), () => {
					if (request.RetryShowTips) {
						Game.ShowHints();
					}
					if (request.RetryShowLoading) {
						Game.NetworkWaiting(null);
					}
					Timer.Create((double)(baseJson.wait * 1000f), (timeout) => {
						if (request.postParam.ContainsKey("refresh")) {
							request.postParam.Remove("refresh");
						}
						if (request.postParam.ContainsKey("captcha")) {
							request.postParam.Remove("captcha");
						}
						request.postParam.Add("captcha", DialogBuilder.inputString);
						request.Send();
					}, false).Run();
				});
				// Refresh resends after the same wait without a captcha answer, adding
				// refresh=true only if it is not already present.
				captchaProtectionDialog.AddButton(Locale.t("LABEL_REFRESH"), () => {
					if (request.RetryShowTips) {
						Game.ShowHints();
					}
					if (request.RetryShowLoading) {
						Game.NetworkWaiting(null);
					}
					Timer.Create((double)(baseJson.wait * 1000f), (timeout) => {
						if (!request.postParam.ContainsKey("refresh")) {
							request.postParam.Add("refresh", "true");
						}
						request.Send();
					}, false).Run();
				});
				captchaProtectionDialog.Show();
				break;
			case 17:
				// Both pref stores are wiped before the dialog appears, so local saved settings
				// are gone even if the app is never closed through the button.
				IMPlayerPrefManager.DeleteAll();
				PlayerPrefs.DeleteAll();
				Game.restoreOnResume = false;
				Game.runtimeData.enterGameplayLoadingFlag=false;
				DialogBuilder banedDialog = new DialogBuilder();
				banedDialog.SetTitle(Locale.t("DIALOG_317") + " #" + code);
				banedDialog.SetScrollText(baseJson.errorMessage, true);
				banedDialog.AddButton(Locale.t("LABEL_OK"), () => { Application.Quit(); }, close: true);
				banedDialog.Show();
				break;
			
			default:
				// Reached for code 1, code 7 and any code not listed; the validator gets the
				// parsed object, which is default(T) if reading failed.
				validator(baseJson.respond, json);
				break;
		}
	}
}
