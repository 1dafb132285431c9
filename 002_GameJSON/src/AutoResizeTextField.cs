/*
 * Puts a string into the text component, then resizes the sliced sprite to that text's measured
 * bound height plus twice the text root's vertical offset, leaving its width unchanged.
 */
using UnityEngine;

public class AutoResizeTextField : MonoBehaviour {
	public TextContent msg_TC;
	public GameObject textRoot;
	public tk2dSlicedSprite sprite;

	public void setMessage(string str){
		msg_TC.Text = str;
		float maxHeight = Common.GetAccurateBoundHeight(msg_TC.textmesh) + Mathf.Abs(2.0f * textRoot.transform.localPosition.y);
		sprite.dimensions = new Vector2(sprite.dimensions.x, maxHeight);
	}
	
	public float getHeight(){
		return sprite.dimensions.y;
	}
}
