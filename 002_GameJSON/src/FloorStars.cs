using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The condition stars of a floor on its menu row (FloorStars_Prefab), as FloorDiamonds shows its diamonds: one
/// star per condition of the cleared floor, lit when the condition was met, dark when not, hidden when the
/// condition does not count; shownSprite are the stars on show. SwapSpriteAnimation lets them take turns with
/// other sprites (only for a cleared floor with stars).
/// </summary>
public class FloorStars : MonoBehaviour, PresetAnimation.ICanAlternatingColor {

	public tk2dSprite[] stars;

	public tk2dSprite[] shownSprite = new tk2dSprite[0];

	bool _isFloorCleared;
	bool _hasFloorStar;

	public static FloorStars Create() {
		FloorStars s = ResourcesManager.PrefabLoader.Load<FloorStars>(ResourcesManager.PrefabLoader.ID.FloorStars_Prefab);
		if (s == null) {
			s = new GameObject("FloorStars").AddComponent<FloorStars>();
		}
		return s;
	}

	public void Setup(Floor floor) {
		List<tk2dSprite> shown = new List<tk2dSprite>();
		if (stars != null) {
			foreach (tk2dSprite s in stars) {
				s.GetComponent<Renderer>().enabled = false;
				s.SetSprite("star_off");
			}
		}
		_hasFloorStar = false;
		_isFloorCleared = floor != null && floor.isCleared;
		if (_isFloorCleared && stars != null && Game.runtimeData.user.conditionFloorStatus.ContainsKey(floor.floorId)) {
			User.ConditionFloorDetail d = Game.runtimeData.user.conditionFloorStatus[floor.floorId];
			_hasFloorStar = true;
			for (int i = 0; i < d.conditionList.Count && i < stars.Length; i++) {
				int got = d.conditionList[i];
				if (got == 1 || got == 0) {
					stars[i].SetSprite(got == 1 ? "star" : "star_off");
					stars[i].GetComponent<Renderer>().enabled = true;
					shown.Add(stars[i]);
				}
			}
		}
		shownSprite = shown.ToArray();
	}

	public void SwapSpriteAnimation(tk2dSprite[] state1Sprites, tk2dSprite[] state2Sprites) {
		PresetAnimation.MultiSpriteSwaps.Stop(state1Sprites, state2Sprites);
		if (!_isFloorCleared || !_hasFloorStar) {
			return;
		}
		PresetAnimation.MultiSpriteSwaps.Start(state1Sprites, state2Sprites);
	}
}
