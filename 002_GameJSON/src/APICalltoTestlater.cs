/*
 * Uploads a build file to a remote HTTP endpoint as a multipart POST. The constructor reads the
 * file, builds the form and validates it once. SetInstance keeps a single shared object. Send runs
 * _Send up to three times and resets the deadline before each try. _Send polls the request on the
 * calling thread until it finishes or the deadline passes, and the last request error is kept for
 * GetErrorMessage.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class APICalltoTestlater : MonoBehaviour
{
	public static APICalltoTestlater _instance;

	private string url;
	private string token;

	private WWWForm postForm;

	private string errorMessage;
	private byte[] apk;
	private string fileName;

	private DateTime startUploadTime;
	private DateTime timeoutTime;

	bool isRequestCompleted;
	bool isValidated;

	/// <summary>
	/// Shared by all Send calls on this object. Each call uses up one try before sending, so
	/// starting from 3 the upload runs at most three times (3→2, 2→1, 1→0), and the third failure
	/// logs that no tries remain.
	/// </summary>
	int requestTrial = 3;
	/// <summary>
	/// Seconds each attempt may take, counted from the moment Send starts it.
	/// </summary>
	float requestTimeout = 60f;

	APICalltoTestlater(string testlaterToken, string apkFullPath, string remarkText, bool isDevBuild, int testing, string project)
	{
		this.token = testlaterToken;
		this.url = "https://uploads.example/api/upload/" + this.token;

		try 
		{
			apk = File.ReadAllBytes(apkFullPath);
			fileName = Path.GetFileName(apkFullPath);
		}
		catch 
		{
			Debug.LogError("APICalltoTestlater: File not Found! Not Uploading...");
			// Returning here skips building the form and ValidateData, so isValidated stays false
			// and Send only logs.
			return;
		}

		postForm = new WWWForm();
		postForm.AddBinaryData("files[app]", apk, fileName);
		postForm.AddField("remark", remarkText);
		postForm.AddField("buildType", isDevBuild ? "Development" : "Production");
		postForm.AddField("isTesting", testing);
		postForm.AddField("project", project);

		Debug.Log("APICalltoTestlater: WWWForm prepared and completed.");
		// Computed once; Send relies on this flag and never re-checks the token or form.
		this.isValidated = ValidateData();
	}

	/// <summary>
	/// Set Singleton instance for APICalltoTestlater.
	/// </summary>
	/// <param name="testlaterToken">Testlater token specific to a project.</param>
	/// <param name="apkFullPath">Full path of the apk file.</param>
	/// <param name="remarkText">Remark text to send to Testlater.</param>
	/// <param name="isDevBuild">true if the app is a dev build, else False.</param>
	/// <param name="testing">"0" if it is production upload; "1" if it is dev/qa/release upload.</param>
	/// <param name="project">Value can be either "TOS" or "TOSM" only.</param>
	public static APICalltoTestlater SetInstance(string testlaterToken, string apkFullPath, string remarkText, bool isDevBuild, int testing = 0, string project = "TOS")
	{
		// ReferenceEquals tests the raw reference rather than Unity's overloaded null check. Once
		// an instance exists, later calls return it and ignore their arguments.
		if (ReferenceEquals(_instance, null))
		{
			_instance = new APICalltoTestlater(testlaterToken, apkFullPath, remarkText, isDevBuild, testing, project);

			return _instance;
		}
		else
		{
			return _instance;
		}
	}

	public void Send()
	{
		Debug.Log("APICalltoTestlater: Start Uploading APK: " + this.fileName);

		if (this.isValidated == true)
		{
			startUploadTime = System.DateTime.Now;
			// Reset on every attempt, retries included, so each try gets the full requestTimeout.
			timeoutTime = startUploadTime.AddSeconds(requestTimeout);

			--this.requestTrial;
			if (!_Send())
			{
				if (requestTrial > 0)
				{
					Debug.LogError("APICalltoTestlater: Retry!\nTrial Remaining: " + this.requestTrial);
					Send();
				}
				else if (requestTrial == 0)
				{
					Debug.LogError("APICalltoTestlater: Upload Failed, No Trial Remaining!");
				}
			}
		}
	}

	private bool _Send()
	{
		var www = UnityWebRequest.Post(this.url, this.postForm);
		// The form's Content-Type carries the multipart boundary, so the header and the encoded
		// body must match.
		www.uploadHandler.contentType = this.postForm.headers["Content-Type"];
		// Turns off the Expect: 100-continue handshake, so the body goes out with the request.
		www.useHttpContinue = false;
		www.SendWebRequest();

		while (!www.isDone)
		{
			if (System.DateTime.Now >= timeoutTime)
			{
				Debug.LogError("APICalltoTestlater: Timeout, Upload Failed!\nCurrent Timeout: " + this.requestTimeout);

				return false;
			}
		}

		// error is null on success; on failure its text is stored for GetErrorMessage.
		if (www.error != null)
		{
			this.errorMessage = www.error;
			Debug.LogError("APICalltoTestlater: Failed to Upload, Error Message: " + this.errorMessage);

			return false;
		}

		Debug.Log("APICalltoTestlater: APK Sent, Completed");

		return true;
	}

	/// <summary>
	/// Fails on a null or empty token, or when the form was never built because the file could not
	/// be read.
	/// </summary>
	private bool ValidateData()
	{
		if (string.IsNullOrEmpty(this.token))
		{
			Debug.LogError("APICalltoTestlater: Empty Token, Not Uploading");

			return false;
		}

		if (this.postForm == null)
		{
			Debug.LogError("APICalltoTestlater: POST Request Form is empty, Not Uploading");

			return false;
		}

		return true;
	}

	public string GetErrorMessage()
	{
		return errorMessage;
	}
}
