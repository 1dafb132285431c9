/*
 * Displays a name and, when its rendered width exceeds a scroll boundary, scrolls it left in a
 * loop. The text waits 3 seconds, moves left at 24 units per second until it reaches a target x,
 * waits 5 seconds, and then jumps back. Setup sets up the material, masks and boundary and picks
 * the starting state, and Update then drives the loop every frame while scrolling is enabled.
 */
using System;
using UnityEngine;

public class CardView_MonsterName : iMonoBehaviour
{
	/// <summary>
	/// State -1, set when the text fits, falls to the default case and does nothing. _currentTime
	/// still grows while scrolling is enabled.
	/// </summary>
	private void Update()
	{
		if (this._scrollable == false)
		{
			return;
		}
		this._currentTime += Time.deltaTime;
		switch (this._state)
		{
		case 0:
			if (this._currentTime >= this._startPos_waitTime)
			{
				// The target is computed when the start wait ends, so width changes since Setup
				// are picked up. Example: width 520 with a left-anchored boundary of 400 gives a
				// target of -120.
				this._targetX = (Common.GetAccurateBoundWidth(this.text_TC.textmesh) - this.rightBoundary) * -1f;
				this._state = 1;
				this._currentTime = 0f;
			}
			break;
		case 1:
			// _moveSpeed is negative, so the text moves left by 24 times deltaTime each frame. A
			// frame that overshoots the target is snapped back onto it just below.
			this.text_TC.transform.Translate(this._moveSpeed * Time.deltaTime, 0f, 0f);
			if (this.text_TC.transform.localPosition.x <= this._targetX)
			{
				this.SetXPosition(this.text_TC.transform, this._targetX);
				this._state = 2;
				this._currentTime = 0f;
			}
			break;
		case 2:
			if (this._currentTime >= this._endPos_waitTime)
			{
				// Returns to the starting x given to Setup, and the loop restarts with the 3
				// second wait.
				this.SetXPosition(this.text_TC.transform, this._initX);
				this._state = 0;
				this._currentTime = 0f;
			}
			break;
		default:
			return;
		}
	}

	public void Setup(string m_name, float scrollBoundary = 400f, float startingPos = 0f)
	{
		Material material;
		// With text_mat set, a new copy is made for this renderer. Otherwise the font's own
		// material is used directly.
		if (this.text_mat != null)
		{
			material = UnityEngine.Object.Instantiate<Material>(this.text_mat);
		}
		else
		{
			material = this.text_TM.font.material;
		}
		material.mainTexture = this.text_TM.font.material.mainTexture;
		this.text_TM.GetComponent<Renderer>().material = material;
		this.text_TC.isShadowUseParentTexture = true;
		this.text_TC.Text = m_name;
		this.text_TC.Commit();
		this._scrollBoundary = scrollBoundary;
		// The right boundary depends on the mask anchor. With a boundary of 400, a left anchor
		// gives 400, a center anchor gives 200 and a right anchor gives -400.
		switch (this.rightMask_T.anchor)
		{
		case tk2dBaseSprite.Anchor.LowerLeft:
		case tk2dBaseSprite.Anchor.MiddleLeft:
		case tk2dBaseSprite.Anchor.UpperLeft:
			this.rightBoundary = this._scrollBoundary;
			break;
		case tk2dBaseSprite.Anchor.LowerCenter:
		case tk2dBaseSprite.Anchor.MiddleCenter:
		case tk2dBaseSprite.Anchor.UpperCenter:
			this.rightBoundary = this._scrollBoundary / 2f;
			break;
		case tk2dBaseSprite.Anchor.LowerRight:
		case tk2dBaseSprite.Anchor.MiddleRight:
		case tk2dBaseSprite.Anchor.UpperRight:
			this.rightBoundary = -this._scrollBoundary;
			break;
		}
		this._initX = startingPos;
		this.rightMask_T.gameObject.SetActive(true);
		this.leftMask_T.gameObject.SetActive(true);
		if (this.rightMask_T != null)
		{
			Vector3 localPosition = this.rightMask_T.transform.localPosition;
			this.rightMask_T.transform.localPosition = new Vector3(scrollBoundary, localPosition.y, localPosition.z);
			// Mask depths grow by 0.1 on every Setup call.
			this.rightMask_T.depth += 0.1f;
		}
		if (this.leftMask_T != null)
		{
			this.leftMask_T.depth += 0.1f;
		}
		// The width is compared with the raw scroll boundary, not the anchor-adjusted
		// rightBoundary. Wider text starts in the start-wait state, and text that fits is set to
		// the idle state -1.
		if (Common.GetAccurateBoundWidth(this.text_TC.textmesh) > this._scrollBoundary)
		{
			this._state = 0;
			this._currentTime = 0f;
		}
		else
		{
			this._state = -1;
			this._currentTime = 0f;
		}
		this.SetXPosition(this.text_TC.transform, this._initX);
	}

	public void Disable()
	{
		this.rightMask_T.gameObject.SetActive(false);
		this.leftMask_T.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reads the renderer's bounds, not the measured text width that the scrolling logic uses.
	/// </summary>
	public float GetCurrentWidth()
	{
		return this.text_TC.renderer.bounds.size.x;
	}

	public void SetXPosition(Transform t, float x)
	{
		Vector3 localPosition = t.localPosition;
		localPosition.x = x;
		t.localPosition = localPosition;
	}

	public void SetScrollable(bool scrollable)
	{
		this._scrollable = scrollable;
	}

	public void ForceSetTargetX()
	{
		// Uses the raw scroll boundary rather than rightBoundary. Update overwrites this target at
		// the end of the next start wait.
		this._targetX = (Common.GetAccurateBoundWidth(this.text_TC.textmesh) - this._scrollBoundary) * -1f;
	}

	public TextMesh text_TM;

	public TextContent text_TC;

	public Material text_mat;

	public tk2dUIMask rightMask_T;

	public tk2dUIMask leftMask_T;

	private float _initX;

	private float rightBoundary;

	/// <summary>
	/// -1 idle, 0 waiting at the start, 1 moving, 2 waiting at the end.
	/// </summary>
	private int _state;

	private float _currentTime;

	private float _targetX;

	private float _scrollBoundary = 400f;

	private bool _scrollable = true;

	private float _startPos_waitTime = 3f;

	private float _endPos_waitTime = 5f;

	private float _moveSpeed = -24f;
}
