using UnityEngine;

/// <summary>
/// A guild's emblem: the background in its colour, the pattern over it in the pattern colour, and the emblem
/// picture in its colour (pictures named from GuildEmblem's lists), drawn in one of three looks (Type: the small
/// icon, the icon, the flag: the parts' sprites get the type's prefix). A Button, so the guild header can take
/// taps on it.
/// </summary>
public class EmblemIcon : Button {

	public enum Type {
		SMALL_ICON,
		ICON,
		FLAG
	}

	public tk2dSprite background_Sprite;
	public tk2dSprite pattern_Sprite;
	public tk2dSprite emblem_Sprite;

	/// <summary>A sprite collection to draw the parts from instead of the prefab's own (null: the prefab's).</summary>
	public tk2dSpriteCollectionData collection_s;

	GuildEmblem _emblem;
	Type _type = Type.ICON;

	public static EmblemIcon Create(GuildEmblem emblem, Transform parent) {
		EmblemIcon icon = ResourcesManager.PrefabLoader.Load<EmblemIcon>(ResourcesManager.PrefabLoader.ID.EmblemIcon_Prefab);
		if (icon == null) {
			icon = new GameObject("EmblemIcon").AddComponent<EmblemIcon>();
		}
		if (parent != null) {
			icon.transform.parent = parent;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
		}
		icon.Init(emblem);
		return icon;
	}

	public void Init(GuildEmblem emblem) {
		_emblem = emblem;
		Draw();
	}

	public EmblemIcon SetType(Type type) {
		_type = type;
		Draw();
		return this;
	}

	static string Prefix(Type type) {
		switch (type) {
			case Type.SMALL_ICON: return "s_";
			case Type.FLAG: return "f_";
			default: return string.Empty;
		}
	}

	void DrawPart(tk2dSprite sprite, string name, Color color) {
		if (sprite == null) {
			return;
		}
		if (string.IsNullOrEmpty(name)) {
			sprite.gameObject.SetActive(false);
			return;
		}
		sprite.gameObject.SetActive(true);
		sprite.SetSprite(Prefix(_type) + name);
		sprite.color = color;
	}

	void Draw() {
		if (_emblem == null) {
			return;
		}
		DrawPart(background_Sprite, "emblem_bg", _emblem.GetBackgroundColor());
		DrawPart(pattern_Sprite, GuildEmblem.patternList[_emblem.patternIndex], _emblem.GetPatternColor());
		DrawPart(emblem_Sprite, GuildEmblem.emblemList[_emblem.iconIndex], _emblem.GetEmblemColor());
	}
}
