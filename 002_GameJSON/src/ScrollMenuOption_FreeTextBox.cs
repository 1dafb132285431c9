/*
 * Shows a single line of text that scrolls as a marquee when it is wider than scrollWidth. Setup
 * gives the TextMesh its own material copy, sets the text, positions and raises the masks, and
 * picks the starting state. Update then cycles through a wait at the start, a leftward slide and a
 * wait at the end. Text that fits stays at x 0 and never moves.
 */
using UnityEngine;

public class ScrollMenuOption_FreeTextBox : iMonoBehaviour
{
	public TextMesh		text_TM;
	public TextContent	text_TC;
	public Material		text_mat;			//SpecialTag System TextMesh material
	public tk2dUIMask 	rightMask_T;
	public tk2dUIMask 	leftMask_T;

	/// <summary>
	/// Marquee state: -1 means no scrolling (no case handles it), 0 waiting at the start, 1
	/// sliding, 2 waiting at the end.
	/// </summary>
	int state;

	//=============================================================
	//scroll controll
	float currentTime;
	float targetX;

	public float scrollWidth = 400f;				// The width of scroll range
	bool scrollable = true;
	float StartPos_waitTime = 3.0f;
	float EndPos_waitTime = 5.0f;

	/// <summary>
	/// In units per second. The negative value moves the text left.
	/// </summary>
	float moveSpeed = -24f;
	// Use this for initialization
	public void Setup (string m_name) 
	{
		//------------------------------------------------------------
		//SpecialTag
		Material cloneMat = UnityEngine.Object.Instantiate (text_mat) as Material;
		// Cloning the material per box lets each one take its own font texture without changing
		// the shared text_mat.
		cloneMat.mainTexture = text_TM.font.material.mainTexture;
		
		text_TM.GetComponent<Renderer>().material = cloneMat;
		//------------------------------------------------------------
		
		text_TC.isShadowUseParentTexture = true;
		text_TC.Text = m_name;
		text_TC.Commit();

		if (this.rightMask_T != null)
		{
			Vector3 originalPos = this.rightMask_T.transform.localPosition;
			// The right mask sits at scrollWidth and marks the right edge of the visible range.
			// Each Setup call raises the depth of both masks by another 0.1.
			this.rightMask_T.transform.localPosition = new Vector3 (this.scrollWidth, originalPos.y, originalPos.z);
			this.rightMask_T.depth += 0.1f;
		}

		if (this.leftMask_T != null)
		{
			this.leftMask_T.depth += 0.1f;
		}

		//-------------------------------------------------------------------------
		//捲動
		if (GetCurrentWidth () > this.scrollWidth) 
		{	
			state = 0;
			currentTime = 0;
		}
		else 
		{	//無捲動
			state = -1;
			currentTime = 0;
			SetXPosition(this.text_TC.transform, 0);
		}
	}
	//--------------------------------------------------------------
	void Update()
	{
		// While scrollable is false, both the timer and the movement are frozen at their current
		// values.
		if (!this.scrollable) 
		{
			return;
		}

		currentTime += Time.deltaTime;

		switch (state) 
		{
			case 0:
			{
				if (currentTime >= this.StartPos_waitTime)
				{
					// The slide ends when the right end of the text reaches scrollWidth. Width 520
					// and scrollWidth 400 give -120, which takes 5 s at 24 units per second.
					targetX = (GetCurrentWidth() - this.scrollWidth) * -1;
					state = 1;
					currentTime = 0;
				}
			}
			break;
			
			case 1:
			{
				this.text_TC.transform.Translate (new Vector3(this.moveSpeed * Time.deltaTime, 0, 0));
				if(this.text_TC.transform.localPosition.x <= this.targetX)
				{
					// Snapping to targetX removes the overshoot from the last frame's step.
					SetXPosition(this.text_TC.transform, this.targetX);
					state = 2;
					currentTime = 0;
				}
			}
			break;
			
			case 2:
			{
				if (currentTime >= this.EndPos_waitTime)
				{
					// After the end wait the text jumps straight back to 0 rather than sliding.
					SetXPosition(this.text_TC.transform, 0);
					state = 0;
					currentTime = 0;
				}
			}
			break;
		}
	}


	public float GetCurrentWidth()
	{
		// The width is the size of the text renderer's bounds along x.
		return this.text_TC.renderer.bounds.size.x;
	}

	void SetXPosition(Transform t, float x)
	{
		Vector3 v = t.localPosition;
		v.x = x;
		t.localPosition = v;
	}

	public void SetScrollable(bool scrollable)
	{
		this.scrollable = scrollable;
	}

	/// <summary>
	/// 手動強制計算TARGET X的距離
	/// </summary>
	public void ForceSetTargetX()
	{
		// Useful when the text has changed mid-slide. State 0 also recomputes targetX each time a
		// slide starts.
		this.targetX = (GetCurrentWidth () - this.scrollWidth) * -1;
	}
}
