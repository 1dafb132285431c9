using UnityEngine;

/// <summary>
/// The promotion banner of a stage at the top of its floor list (StageScrollMenuBanner_Prefab): the stage's
/// banner picture ("StageBanner/stage_" + id); a stage without one gets no banner (Create gives null).
/// GetStageBannerTextureRect is the banner's size in pixels; EnterAnim / ExitAnim slide it in and out with the
/// list.
/// </summary>
public class StageScrollMenuBanner : MonoBehaviour {

	public const float SLIDE_X = 640f;

	public Renderer banner_Renderer;

	int _stageId;
	Texture _texture;

	public static StageScrollMenuBanner Create(Transform parent, int stageId) {
		Texture tex = Resources.Load("StageBanner/stage_" + stageId) as Texture;
		if (tex == null) {
			return null;
		}
		StageScrollMenuBanner banner = ResourcesManager.PrefabLoader.Load<StageScrollMenuBanner>(ResourcesManager.PrefabLoader.ID.StageScrollMenuBanner_Prefab, parent);
		if (banner == null) {
			banner = new GameObject("StageScrollMenuBanner").AddComponent<StageScrollMenuBanner>();
			banner.transform.parent = parent;
			banner.transform.localPosition = Vector3.zero;
		}
		banner._stageId = stageId;
		banner._texture = tex;
		if (banner.banner_Renderer != null) {
			banner.banner_Renderer.material.mainTexture = tex;
		}
		return banner;
	}

	/// <summary>The banner's width and height in pixels (0 when the stage has none).</summary>
	public Vector2 GetStageBannerTextureRect(int stageId) {
		Texture tex = stageId == _stageId ? _texture : Resources.Load("StageBanner/stage_" + stageId) as Texture;
		return tex == null ? Vector2.zero : new Vector2(tex.width, tex.height);
	}

	public void EnterAnim() {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(0f, p.y, p.z);
		gameObject.SetActive(true);
	}

	public void ExitAnim() {
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(-SLIDE_X, p.y, p.z);
	}
}
