using UnityEngine;

/// <summary>
/// The settings dialog (OptionDialog_Prefab) of the preferences and the in-battle settings: its option rows
/// (the children of options_T) are stacked ROW_HEIGHT apart from the top, and the background is made as tall as
/// they need, up to MaxDialogBackgroundHeight. It slides in and out as a ContainerObject.
/// </summary>
public class OptionDialog_Prefab : ContainerObject {

	public const float ROW_HEIGHT = 100f;
	public const float MARGIN = 60f;

	public int MaxDialogBackgroundHeight = 760;

	public tk2dSlicedSprite background_Sprite;
	public Transform options_T;

	float _height;

	public override void Setup() {
		base.Setup();
		int rows = 0;
		if (options_T != null) {
			foreach (Transform row in options_T) {
				if (!row.gameObject.activeSelf) {
					continue;
				}
				row.localPosition = new Vector3(row.localPosition.x, -rows * ROW_HEIGHT, row.localPosition.z);
				rows++;
			}
		}
		_height = Mathf.Min(MaxDialogBackgroundHeight, rows * ROW_HEIGHT + MARGIN * 2f);
		if (background_Sprite != null) {
			background_Sprite.dimensions = new Vector2(background_Sprite.dimensions.x, _height);
		}
	}
}
