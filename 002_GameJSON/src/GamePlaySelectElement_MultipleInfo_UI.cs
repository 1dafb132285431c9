/*
 * One counter tile, made of a gem icon for its element and a number that animates up to the
 * running total.
 */
using UnityEngine;
using System;

public class GamePlaySelectElement_MultipleInfo_UI : MonoBehaviour
{
	public tk2dTextMesh amount;
	public Transform  	container;
	private Transform 	puzzleT;
	private Material  	puzzleMat;

	private int element;
	private int val;

	public void Init(int element, int val, Transform parent)
	{
		gameObject.SetActive(false);
		gameObject.name = "info element - " + element;
		if(puzzleT == null)
		{
			// The icon is built only the first time Init runs on this object.
			puzzleMat = new Material(ShaderLib.monsterDieShader);
			puzzleMat.mainTexture = MaterialLib.puzzleMat.mainTexture;
			puzzleT  = GUILib.addPicRelateToWidth(7f, -7f, 1f/6f, puzzleMat, MaterialLib.orilv1GemUV[element]);
			puzzleT.parent = container;
			puzzleT.localPosition = new Vector3(-0.18f, 0f, 0f);
			puzzleT.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}

		gameObject.SetActive(true);
		amount.text = "0";
		amount.Commit();
		transform.localPosition = Vector3.zero;
		transform.parent = parent;
		Set(val);
	}

	public void Set(int addVal)
	{
		// The text tweens from the old total to the new one over 0.2 seconds, rounding each step,
		// while val jumps at once so a later Set starts from the new total.
		iTween.ValueTo(gameObject, iTween.Hash("from", val, "to", val + addVal, "time", 0.2f, "onupdate", (Action<object>)((x)=>{	float val = (float)x; amount.text = ((int)Math.Round(val, 0)).ToString();amount.Commit();	})));
		val += addVal;
	}	
}
