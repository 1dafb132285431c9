/*
 * Slides a badge carrying a title in or out by tweening one 0-to-1 value that moves the badge and
 * fades both the badge and the text.
 */
using UnityEngine;

public class WorldMap_WorldMap_Name : iMonoBehaviour
{
	public tk2dSprite badge_Sprite;
	public TextContent name_TC;
	private bool isShow;
	private float tweenVal;
	private float targetX;
	public bool right = true;

	public void ShowName (string title)
	{
		// Nothing is shown while the world map is being dragged.
		if (Game.runtimeData.worldMap_Dragged)
			return;
		
		// An empty title while shown first dismisses, then calls again once isShow is false, so
		// the call does not repeat endlessly.
		if (isShow && string.IsNullOrEmpty(title))
		{
			Dismiss(delegate() {
				ShowName(title);
			});
			return;
		}

		name_TC.Text = "<color=#341205FF>" + title + "</color>";
		// Slide distance is 80 plus the rendered text width.
		targetX = 80 + name_TC.textmesh_Renderer.bounds.size.x;

		isShow = true;
		
		iTween.Stop(gameObject);
		// Starting from tweenVal lets an interrupted tween continue from its current point.
		iTween.ValueTo(gameObject, iTween.Hash(
			"delay", 0f,
			"from", tweenVal,
			"to", 1f,
			"time", 0.25f,
			"onupdate", (System.Action<object>)delegate(object newVal) {
				_Animation((float)newVal);
			}
		));
	}

	public void Dismiss (System.Action onComplete = null)
	{
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", tweenVal,
			"to", 0f,
			"time", 0.125f,
			"onupdate", (System.Action<object>)delegate(object newVal) {
				_Animation((float)newVal);
			},
			"oncomplete", (System.Action<object>)delegate(object newVal) {
				isShow = false;
				if (onComplete != null)
				{
					onComplete();
				}
			}
		));
	}

	private void _Animation (float val)
	{
		tweenVal = val;
		// Example: targetX 200 and val 0.5 put the badge at x -100, or 100 when right is false;
		// badge alpha stops at 0.9.
		float x = -targetX * val;
		float a = 0.9f * val;
		badge_Sprite.transform.localPosition = new Vector3(x * (right ? 1 : -1), badge_Sprite.transform.localPosition.y, badge_Sprite.transform.localPosition.z);
		badge_Sprite.color = new Color(1f, 1f, 1f, a);
		name_TC.renderer.material.color = new Color(1f, 1f, 1f, val);
		
	}
}
