/*
 * Plays a set of text lines and their shared background through a four-key slide: in, hold at the
 * centre, then out, with the background moving left to right while the text moves right to left.
 * Init must run first, to cache the components and park everything at rightXPos. Play then fills
 * the lines, resizes and centres the background, and starts Play2 on CoroutineControl.instance,
 * because this class is not a MonoBehaviour and cannot host coroutines. Play2 hands the position,
 * X-rotation and alpha curves to AniLib.
 */
using UnityEngine;
using System.Collections;


public class AnimateText_LeftRight
{
	public Transform[] textT;
	public Transform textBackgroundT;
	public FlexibleBorder textBackgroundFB;
	TextMesh[] textMesh;
	Material textBackgroundMat;
	float rightXPos;
	float leftXPos;
	float centerXPos;
	/// <summary>
	/// Key times in seconds: arrive by time2 (0.4), hold until time3 (1.8), leave by time4 (2.2).
	/// </summary>
	const float time1 = 0;
	const float time2 = 0.4f;
	const float time3 = 1.8f;
	const float time4 = 2.2f;
	public void Init(Transform[] textT, Transform textBackgroundT, float leftXPos, float rightXPos)
	{
		this.textT = textT;
		this.textBackgroundT = textBackgroundT;
		this.textBackgroundFB = textBackgroundT.GetComponent<FlexibleBorder>();
		this.leftXPos = leftXPos;
		this.rightXPos = rightXPos;
		// The hold position is the midpoint: with left -2 and right 2 it is 0.
		centerXPos = (leftXPos + rightXPos) / 2;
		textMesh = new TextMesh[textT.Length];
		for(int i = 0;i < textMesh.Length;i ++)
		{
			textT[i].position = new Vector3(rightXPos, textT[i].position.y, textT[i].position.z);
			textMesh[i] = textT[i].GetComponent<TextMesh>();
		}
		textBackgroundMat = textBackgroundT.GetComponent<Renderer>().material;
		textBackgroundT.position = new Vector3(rightXPos, textBackgroundT.position.y, textBackgroundT.position.z);
	}
	
	public void Play(string[] str)
	{
		textBackgroundFB.Scale(1, str.Length);
		float averageYPos = 0;
		// Strings beyond the available TextMesh slots are dropped. With fewer strings, the unused
		// slots keep their old text and are not animated.
		int lineCount = Mathf.Min(str.Length, textT.Length);
		for(int i = 0;i < lineCount;i ++)
		{
			textMesh[i].text = str[i];
			averageYPos += textT[i].position.y;
		}
		// Centres the background vertically on the used lines. An empty str gives lineCount 0, and the
		// division yields NaN.
		averageYPos /= lineCount;
		textBackgroundT.position = new Vector3(textBackgroundT.position.x, averageYPos, textBackgroundT.position.z);
		CoroutineControl.instance.StartCoroutine(Play2(lineCount));
	}
	IEnumerator Play2(int lineCount)
	{
		AniLib.PositionX_AniCurve(textBackgroundT, 	new Keyframe(time1, leftXPos),	new Keyframe(time2, centerXPos), 	new Keyframe(time3, centerXPos),		new Keyframe(time4, rightXPos));
		AniLib.RotateX_AniCurve(textBackgroundT, 	new Keyframe(time1, 90),		new Keyframe(time2, 0), 			new Keyframe(time3, 0),					new Keyframe(time4, 90));
		AniLib.Alpha_AniCurve(textBackgroundMat, 	new Keyframe(time1, 0),			new Keyframe(0.6f, 1), 				new Keyframe(1.6f, 1),					new Keyframe(time4, 0));
		
		// Lines start 0.01 s apart. Alpha uses its own 0.6 s and 1.6 s keys, so each line is fully
		// opaque only between those times while it sits still at the centre.
		for(int i = 0;i < lineCount;i ++)
		{
			AniLib.PositionX_AniCurve(textT[i], 	new Keyframe(time1, 	rightXPos),	new Keyframe(time2, 	centerXPos), 	new Keyframe(time3, centerXPos),		new Keyframe(time4, 	leftXPos));
			AniLib.RotateX_AniCurve(textT[i], 		new Keyframe(time1, 	90),		new Keyframe(time2, 	0), 			new Keyframe(time3, 0),					new Keyframe(time4, 		90));
			AniLib.Alpha_AniCurve(textMesh[i], 		new Keyframe(time1, 	0),			new Keyframe(0.6f, 		1), 			new Keyframe(1.6f, 		1),				new Keyframe(time4, 		0));
			yield return new WaitForSeconds(0.01f);
		}
	}
}
