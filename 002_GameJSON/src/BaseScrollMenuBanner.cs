/*
 * Shows one banner texture in a horizontally scrollable panel and slides it in and out, while
 * ScrollMenuBannerStore downloads banner textures into static dictionaries keyed by banner key.
 * Setup only reads those dictionaries, so DownloadImage must have stored the texture, and possibly
 * an alias in keyToKeyOfPics, before Setup runs. Setup fits the image into the panel and places
 * the container, cover and mask. When there is more than one page, Setup also builds an
 * iScroll_Horizon and subscribes the finger handlers. _OnFingerUp turns the swipe distance into a
 * page index, which SetArrowVisible reflects. EnterAnim and ExitAnim move the container and cover
 * by FadeInFromTopDistance with iTween.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class BaseScrollMenuBanner : MonoBehaviour
{
	static public List<string> urls = new List<string>();
	/// <summary>
	/// True only when the current timestamp lies in the half-open range [startTimeEpoch,
	/// endTimeEpoch): with start 100 and end 200 it is true at 100 and 199 and false at 200.
	/// </summary>
	public static bool CheckWithinDisplayTime(int startTimeEpoch, int endTimeEpoch){
		int nowTimeEpoch = Common.getTimeStamp();
		if (nowTimeEpoch >= startTimeEpoch && nowTimeEpoch < endTimeEpoch) {
			return true;
		}

		return false;
	}
	public void Setup(string in_key)
	{
		// Resolves the key that owns the texture: if DownloadImage found this URL already stored
		// under another key, keyToKeyOfPics points here to that key; otherwise the key is used as
		// is.
		string keyOfPicture = in_key;

		if (ScrollMenuBannerStore.keyToKeyOfPics.ContainsKey(in_key) == true)
		{
			ScrollMenuBannerStore.keyToKeyOfPics.TryGetValue(in_key, out keyOfPicture);
		}

		if (ScrollMenuBannerStore.dictOfBannerImageTexture.ContainsKey(keyOfPicture))
		{
			if (ScrollMenuBannerStore.dictOfBannerImageTexture[keyOfPicture] != null)
			{
				// Sizes are in units of pixels/100 and fitted into maxPanelWidth by
				// maxPanelHeight, keeping the aspect ratio: a 1280x200 texture gives 12.8x2 units,
				// the width clamps to 6.4 so the height becomes 1, which is under the 1.6 limit
				// and stays.
				float pixelPerUnit = 100f;
				float texW = ScrollMenuBannerStore.dictOfBannerImageTexture [keyOfPicture].width / pixelPerUnit;
				float texH = ScrollMenuBannerStore.dictOfBannerImageTexture [keyOfPicture].height / pixelPerUnit;
				float maxW = maxPanelWidth / pixelPerUnit;
				if (texW > maxW) {
					float wRatio = maxW / texW;
					texW = maxW;
					texH *= wRatio;
				}
				float maxH = maxPanelHeight / pixelPerUnit;
				if (texH > maxH) {
					float hRatio = maxH / texH;
					texH = maxH;
					texW *= hRatio;
				}


				ScrollMenuBannerStore.dictOfBannerImageTexture [keyOfPicture].mipMapBias = mipMapBias;
				imagePanel.material.mainTexture = ScrollMenuBannerStore.dictOfBannerImageTexture [keyOfPicture];
				// fineScale multiplies the fitted size last, so values above 1 can exceed the max
				// panel bounds.
				imagePanel.transform.localScale = new Vector3 (texW * this.fineScale, texH * this.fineScale, 1);
				arrow_L.Flash ();
				arrow_R.Flash ();
			}
		}
		else
		{
			// A key with no texture entry lowers the page count, which keeps the paging branch
			// below skipped.
			scroll_page--;
		}

		// Scrolling and the touch subscriptions exist only with more than one page, and each page
		// is 640 wide.
		if (scroll_page > 1) {
			contentWidth = 640 * scroll_page;
			scroll = new iScroll_Horizon (cover_T.gameObject, contentWidth, detectArea.GetComponent<Collider> ().bounds.size.x);
			scroll.OMIT_MOVE_X_LIMIT = 30f;

			detectArea.onFingerDown += _OnFingerDown;
			iTouch.onGlobalFingerMove += _OnFingerMove;
			iTouch.onGlobalFingerUp += _OnFingerUp;
		}

		SetArrowVisible();

		// Positions are set FadeInFromTopDistance above their resting place so that EnterAnim,
		// which moves down by that distance, lands them there; the mask sits below the image by
		// its full height plus 235.
		container_T.localPosition = new Vector3(0f, -205f - imagePanel.bounds.size.y/2f + FadeInFromTopDistance, -50f);
		cover_T.localPosition = new Vector3(cover_T.localPosition.x, -480f + FadeInFromTopDistance, cover_T.localPosition.z);
		float maskExtraOffset = 235f + imagePanel.bounds.size.y;
		mask_T.localPosition = new Vector3(mask_T.localPosition.x, -480f - maskExtraOffset, mask_T.localPosition.z);
	}
		
	private void _OnFingerDown(Vector2 fingerPos)
	{
		// Finger down is only caught on detectArea, while move and up are global, so a drag
		// started on the banner keeps tracking outside it.
		scroll.OnFingerDown(SF.getRelativeVector(fingerPos));
	}

	private void _OnFingerMove(Vector2 fingerPos)
	{
		// 教學
		if (RuneTutorialController.isTutorialMode) {
			if(RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER) {
				if(Arrow.instance != null) {
					Arrow.instance.Kill();
				}
			}
		}

		scroll.OnFingerMove(SF.getRelativeVector(fingerPos));
	}

	private void _OnFingerUp()
	{
		scroll.OnFingerUp();

		// The last-move delta is tested first against QUICK_MOVE_LIMIT, then the total drag
		// against MOVE_LIMIT; a positive x goes back one page. Example: a move delta of 10 and a
		// total of -300 gives index + 1.
		int nextIndex = this.index;
		if (Mathf.Abs(scroll.deltaPosition_FG_Move.x) > QUICK_MOVE_LIMIT)
		{
			if (scroll.deltaPosition_FG_Move.x > 0f)
			{
				nextIndex -= 1;
			}
			else
			{
				nextIndex += 1;
			}
		}
		else if (Mathf.Abs(scroll.deltaPosition_FG_UP.x) > MOVE_LIMIT)
		{
			if (scroll.deltaPosition_FG_UP.x > 0f)
			{
				nextIndex -= 1;
			}
			else
			{
				nextIndex += 1;
			}
		}

		// Clamping keeps the index in 0..scroll_page-1, so swiping past either end stays on the
		// edge page.
		nextIndex = Mathf.Clamp(nextIndex, 0, scroll_page-1);
		this.index = nextIndex;

		// 教學
		if (RuneTutorialController.isTutorialMode) {
			if(RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_SET_LEADER) {
				// Back on the first page in that tutorial step, a left-pointing arrow is recreated
				// at a fixed offset from the dialog layer.
				if(this.index == 0) {
					if(Arrow.instance != null) {
						Arrow.instance.Kill();
					}
					Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(320, -550, -200), Arrow.direction.LEFT, 3);
					Arrow.instance.PlayAnimation();
				}
			}
		}

		// Finger state is reset only after the deltas above have been read.
		scroll.ResetFingerPostion();
		SetArrowVisible();	
	}

	public void EnterAnim()
	{
		// scrollMessage stays hidden during the move and reappears only from the container tween's
		// completion callback.
		if (scrollMessage != null)
		{
			scrollMessage.SetActive(false);
		}
		float originY = container_T.transform.localPosition.y;
		PlayAnimation(container_T.gameObject, originY, (originY - FadeInFromTopDistance), 0.3f, 0.1f, delegate
		{
			if (scrollMessage != null)
			{
				scrollMessage.SetActive(true);
			}
		});
		float originY2 = cover_T.transform.localPosition.y;
		PlayAnimation(cover_T.gameObject, originY2, (originY2 - FadeInFromTopDistance), 0.3f, 0.1f);
	}

	public void ExitAnim()
	{
		if (this.index == 0 && scrollMessage != null)
		{
			scrollMessage.SetActive(false);
		}
		float originY = container_T.transform.localPosition.y;
		PlayAnimation(container_T.gameObject, originY, (originY + FadeInFromTopDistance), 0.3f, 0.1f);
		float originY2 = cover_T.transform.localPosition.y;
		PlayAnimation(cover_T.gameObject, originY2, (originY2 + FadeInFromTopDistance), 0.3f, 0.1f);
	}

	private void PlayAnimation(GameObject target, float fromY, float toY, float time, float delay, Action onComplete = null)
	{
		// The target jumps to fromY first, then iTween eases its local y to toY after the delay;
		// onComplete runs only when given.
		Vector3 localPos = target.transform.localPosition;
		target.transform.localPosition = new Vector3(localPos.x, fromY, localPos.z);

		iTween.MoveTo(target, iTween.Hash(
			"y", toY,
			"islocal", true,
			"time", time, 
			"delay", delay,
			"easetype", iTween.EaseType.easeOutCirc,
			"oncomplete", (Action<object>)(newVal => 
				{
					if (onComplete != null)
					{
						onComplete();
					}
				})));
	}

	protected void SetArrowVisible()
	{
		if (scroll_page <= 1) {
			arrow_L.Hide ();
			arrow_R.Hide ();
		} else {
			// Only indexes 0 and 1 set arrow states; any other index leaves the arrows as they
			// were.
			switch (this.index) {
			case 0:
				arrow_L.Hide ();
				arrow_R.Show ();
				break;
			case 1:
				arrow_L.Show ();
				arrow_R.Hide ();
				break;
			}
		}
	}

	public Transform container_T;
	public Transform cover_T;
	public Transform mask_T;
	private ScrollMessage scrollMessage;
	public SimpleMovementObject arrow_L;
	public SimpleMovementObject arrow_R;
	private iScroll_Horizon scroll;
	private int scroll_page = 1;
	private float contentWidth;
	
	public Button detectArea;

	private float QUICK_MOVE_LIMIT = 30f;
	private float MOVE_LIMIT = 250f;
	private bool autoMoving;
	private int index;

	public float mipMapBias;
	public Renderer imagePanel;
	public float maxPanelWidth = 640f;
	public float maxPanelHeight = 160f;
	public float fineScale = 1f;

	/// <summary>
	/// Used both to offset the start positions in Setup and as the tween distance in EnterAnim and
	/// ExitAnim.
	/// </summary>
	public float FadeInFromTopDistance = 273f;
}

public class ScrollMenuBannerStore {
	/// <summary>
	/// One URL is stored only under the first key that requested it.
	/// </summary>
	public static Dictionary<string, string> dictOfBannerImageURL = new Dictionary<string, string> ();
	public static Dictionary<string, Texture2D> dictOfBannerImageTexture = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Maps a banner key to the key holding its texture, so several keys can share one downloaded
	/// image.
	/// </summary>
	public static Dictionary<string, string> keyToKeyOfPics = new Dictionary<string, string>();
	public static void DownloadImage(string key, string imgURL, float timeout, int maxRetry, string BannerIMGPrefix = "BannerIMGPrefix"){
		bool doCache = true;
		if (string.IsNullOrEmpty(imgURL)) {
			return;
		}

		// Returns early when this key already has this URL and a loaded texture.
		if (dictOfBannerImageURL.ContainsKey (key) 
		    && dictOfBannerImageTexture.ContainsKey(key) 
			&& dictOfBannerImageURL[key] == imgURL 
		    && dictOfBannerImageTexture [key] != null)
		{
			return;
		}

		// If any key already holds this URL, this key is aliased to that key and no download
		// starts, even if that texture has not arrived yet.
		bool alreadyDownloadThisPic = false;
		for (int j = 0; j < dictOfBannerImageURL.Values.Count; j++) {
			if (dictOfBannerImageURL.Values.ToList () [j].Equals (imgURL)) {
				alreadyDownloadThisPic = true;
			}
		}
		if (!alreadyDownloadThisPic) {
			// An existing key is pointed at the new URL.
			dictOfBannerImageURL[key] = imgURL;
			keyToKeyOfPics[key] = key;
		} else {
			for (int j = 0; j < dictOfBannerImageURL.Values.Count; j++) {
				if (dictOfBannerImageURL.Values.ToList () [j].Equals (imgURL)) {
					if (!keyToKeyOfPics.ContainsKey (key)) {
						keyToKeyOfPics.Add (key, dictOfBannerImageURL.Keys.ToList () [j]);
					}
					return;
				}
			}
		}
		// Each download gets its own new GameObject carrying a SingleImageDownloader.
		GameObject downloaderObject = new GameObject("[ScrollMenuBannerStore]");
		SingleImageDownloader downloader = downloaderObject.AddComponent<SingleImageDownloader>();
		
		// 使用短檔名
		string md5hex = Crypto.MD5(imgURL);
		// The cache name is the MD5 of the URL. The texture is stored only when it is non-null and
		// wider than 100 pixels, so a smaller result leaves no entry and Setup treats the key as
		// missing.
		downloader.Download(0, imgURL, md5hex, "BaseScrollMenuBanner", doCache, maxRetry, timeout, delegate(Texture2D returnTexture, int returnIndex) {
			if (returnTexture != null)
			{
				if (returnTexture.width > 100)
				{
					returnTexture.name = BannerIMGPrefix + "_" + key;
					if (dictOfBannerImageTexture.ContainsKey(key))
					{
						dictOfBannerImageTexture[key] = returnTexture;
					}
					else
					{
						dictOfBannerImageTexture.Add(key, returnTexture);
					}
				}
			}
		});
	}
}
