/*
 * Drives a set of layered ring sprites. Init activates the first lv rings and tints them by
 * element. Display and Remove set a target level and hook FadeIn or FadeOut onto
 * UpdateControl.myEvent; these run every frame until a tracked ring reaches full or zero alpha,
 * then unhook themselves. Update spins up to three rings at different rates. When the fade-out
 * scale option is on, Remove also animates the rings' scale through AniLib. cyclePart and
 * cyclePart_tk2ds are read by the same index.
 */
using UnityEngine;

public partial class DefenceMagicCycle : MonoBehaviour
{
	public GameObject[] cyclePart;
	public tk2dSprite[] cyclePart_tk2ds;
	public int _lv;
	public float time;
	private bool _useFadeOutScale = false;
	private float _scale = 0f;
	private float _fadeOutScale = 0f;
	public int _currentLv;
	public bool hasShownEffect = false;

	public void Init(int lv=1, int element = 1)
	{
		// The level is capped by the shorter array: 3 objects and 2 sprites allow at most level 2.
		int totalCycleEffect = ((cyclePart != null && cyclePart_tk2ds != null) ? Mathf.Min(cyclePart_tk2ds.Length, cyclePart.Length) : 0);
		lv = Mathf.Clamp(lv, 0, totalCycleEffect);
		_lv = lv;

		// Every tint starts at alpha 0, so rings stay invisible until FadeIn raises it. Element
		// numbers outside 1 to 5 get white.
		Color color = new Color(1, 1, 1, 0);
		switch (element) {
			case 1:
			color = new Color (0.6f, 1, 1, 0);
			break;
			case 2:
			color = new Color (1f, 0.6f, 0, 0);
			break;
			case 3:
			color = new Color (0.55f, 1, 0, 0);
			break;
			case 4:
			color = new Color (219f/255f, 202f/255f, 127f/255f, 0);
			break;
			case 5:
			color = new Color (1, 0.55f, 1, 0);
			break;
		}
				
		for(int i = 0;i < _lv;i++)
		{
			if (cyclePart != null && cyclePart.Length > i && cyclePart_tk2ds != null && cyclePart_tk2ds.Length > i) {
				cyclePart [i].SetActive (true);
				cyclePart_tk2ds [i].color = color;
			}
		}
		// _currentLv is the level the fades aim at, while _lv stays the number of rings Init
		// activated.
		_currentLv = lv;
		hasShownEffect = false;
	}

	public void SetScale(float value)
	{
		_scale = value;
		for(int i = 0;i < _lv;i++)
		{
			cyclePart [i].transform.localScale = new Vector3(_scale, _scale, _scale);
		}
	}

	public void SetFadeOutScale(float value)
	{
		_fadeOutScale = value;
	}

	public void UseFadeOutScale(bool value)
	{
		_useFadeOutScale = value;
	}

	public void FadeIn()
	{
		for(int i = 0;i < _lv;i++)
		{
			if(i<_currentLv)
			{
				// Alpha rises by 2 per second, so a ring goes from 0 to 1 in about half a second.
				cyclePart_tk2ds[i].color += new Color(0, 0, 0, Time.deltaTime*2f);
			}
		}
		// The highest ring being shown decides when the fade ends. When _currentLv is 0, ring 0 is
		// checked instead.
		int Index = _currentLv - 1;
		if(Index < 0)
		{
			Index = 0;
		}

		if(cyclePart_tk2ds[Index].color.a >= 1f)
		{
			UpdateControl.myEvent -= FadeIn;
		}
	}

	public void FadeOut()
	{
		for(int i = 0;i < _lv;i++)
		{
			// Only rings above the target level fade, at 3 alpha per second. For example,
			// _currentLv 1 with _lv 3 fades rings 1 and 2.
			if(i>_currentLv-1)
			{
				cyclePart_tk2ds[i].color -= new Color(0, 0, 0, Time.deltaTime*3f);
			}
		}
		// The stop check uses the first ring above the target, or the last sprite when the target
		// is at or past the end.
		if(_currentLv == 0)
		{
			if(cyclePart_tk2ds[0].color.a <= 0f)
			{
				UpdateControl.myEvent -= FadeOut;
			}
		}
		else if(_currentLv>=cyclePart_tk2ds.Length)
		{
			if(cyclePart_tk2ds[cyclePart_tk2ds.Length-1].color.a <= 0f)
			{
				UpdateControl.myEvent -= FadeOut;
			}
		}
		else if(cyclePart_tk2ds[_currentLv].color.a <= 0f)
		{
			UpdateControl.myEvent -= FadeOut;
		}
	}

	public void Display(int lv=-1)
	{
		int totalCycleEffect = ((cyclePart != null && cyclePart_tk2ds != null) ? Mathf.Min(cyclePart_tk2ds.Length, cyclePart.Length) : 0);
		// -1 means show every ring Init activated. Other values are clamped to the ring count.
		lv = Mathf.Clamp(lv, -1, totalCycleEffect);
		enabled = true;
		hasShownEffect = true;
		if(lv!=-1)
		{
			_currentLv = lv;
		}
		else
		{
			_currentLv = _lv;
		}
		// Removing before adding keeps a single subscription when Display is called repeatedly.
		UpdateControl.myEvent -= FadeIn;
		UpdateControl.myEvent += FadeIn;
	}

	public void Remove(int lv = 0)
	{
		int totalCycleEffect = ((cyclePart != null && cyclePart_tk2ds != null) ? Mathf.Min(cyclePart_tk2ds.Length, cyclePart.Length) : 0);
		lv = Mathf.Clamp(lv, 0, totalCycleEffect);
		_currentLv = lv;
		UpdateControl.myEvent -= FadeIn;
		UpdateControl.myEvent -= FadeOut;
		UpdateControl.myEvent += FadeOut;
		if (_useFadeOutScale) {
			// If SetScale was never called, the first ring's current X scale becomes the start of
			// the curve.
			if (_scale == 0f && cyclePart != null && cyclePart.Length > 0 && cyclePart [0] != null) {
				_scale = cyclePart [0].transform.localScale.x;
			}
			// A two-key curve runs from _scale at 0 to _fadeOutScale at 1. When it ends,
			// ResetScale puts _scale back on the sprites.
			AniLib.Self_AniCurve (ApplyCurveScale, new Keyframe[] {
					new Keyframe (0f, _scale),
					new Keyframe (1f, _fadeOutScale)
				}).CreateEnd (AniEndAction.DESTROY_WITH_GAMEOBJECT, ResetScale);
		}
		hasShownEffect = false;
	}

	private void ResetScale(Transform t)
	{
		for(int i = 0;i < _lv;i++)
		{
			cyclePart_tk2ds[i].transform.localScale = new Vector3(_scale, _scale, _scale);
		}
	}

	void Update()
	{
		// Ring 0 turns smoothly at 25 degrees per second.
		cyclePart[0].transform.eulerAngles+=new Vector3(0, 0, Time.deltaTime*25);
		if(_lv>=2)
		{
			// Ring 1 turns in steps instead: time grows by 45 per second, so roughly once a second
			// the ring snaps back 45 degrees.
			time += Time.deltaTime*45;
			if(time>45)
			{
				cyclePart[1].transform.eulerAngles-=new Vector3(0, 0, 45);
				time = 0;
			}
		}
		// Ring 2 spins only when exactly three rings are active.
		if(_lv==3)
		{
			cyclePart[2].transform.eulerAngles+=new Vector3(0, 0, Time.deltaTime*30);
		}
	}

	void ApplyCurveScale(float value, ref bool isEnd)
	{
		for(int i = 0;i < _lv;i++)
		{
			cyclePart[i].transform.localScale = new Vector3(value, value, value);
		}
	}
}
