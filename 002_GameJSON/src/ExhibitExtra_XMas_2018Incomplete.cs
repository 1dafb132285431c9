/*
 * Runs a looping decorative scene driven by iTween value tweens that Start creates on this object.
 * Start plays the snow and fire particles, hides the two vibration objects and records their rest
 * positions. One 10-second counter starts the spider drop each time its value reaches 8 while no
 * drop is running. Two more counters, of 7 and 8 seconds, show and shake one vibration object each
 * during part of their cycle. The drop chains into a climb, and the spider_jump flag stays true
 * from the drop's start to the climb's end so the counter cannot restart it midway.
 */
using UnityEngine;
using System;

public class ExhibitExtra_XMas_2018Incomplete : MonoBehaviour
{
	public GameObject[] vibrations;
	public GameObject spider;
	public float spider_y;
	public bool spider_jump;
	public GameObject spider_leg;
	public ParticleSystem[] snows;
	public ParticleSystem fire;

	public string jumpName = "jump";
	public string climbName = "climb";
	public int loopCount_spider;

	public float spider_leg_speed = 240;
	public float spider_leg_range = 0.5f;
	public float shakeRate = 8f;
	public float shakeRange = 1f;

	public float checkingTime;

	public int moveSpiderY_Max;

	public Vector3 v3_0;
	public Vector3 v3_1;

	// Use this for initialization
	void Start ()
	{
		// Start overwrites these inspector values, so moveSpiderY_Max is always 150 at run time
		// and shakeRate always 8; spider_y is the resting height that every spider offset is added
		// to.
		spider_jump = false;
		shakeRate = 8f;
		moveSpiderY_Max = 150;
		spider_y = spider.transform.localPosition.y;

		for (int i = 0; i < snows.Length; i++) {
			if (snows [i] != null) {
				snows [i].Play ();
			}
		}

		if (fire != null) {
			fire.Play ();
		}

		// Every entry must be non-null, and there must be at least two because [0] and [1] are
		// read right after.
		for (int i = 0; i < vibrations.Length; i++) {
			vibrations [i].SetActive (false);
		}
		// Rest positions for the shakes; each shake adds a sideways offset to these, and the
		// completion callbacks put the objects back here.
		v3_0 = vibrations[0].transform.localPosition;
		v3_1 = vibrations[1].transform.localPosition;

		// A linear 0 to 10 over 10 seconds on a loop makes newVal equal to the seconds into the
		// current cycle.
		iTween.ValueTo (gameObject, iTween.Hash ("delay",0f, "from", 0f, "to", 10f, "time", 10f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop, "onupdate", (Action<object>)((newVal) => {
				checkingTime = (int)(float)newVal;

				// The value stays at 8 for about a second of frames, but Animation_SpiderJump sets
				// spider_jump at once, so only the first of those frames starts a drop. Drop plus
				// climb take 5 seconds, so the flag is clear again before the next cycle reaches
				// 8.
				if((int)checkingTime == 8 && !spider_jump)
				{
					Animation_SpiderJump();
				}
		} )));

		// iTween calls oncomplete at the end of every loop cycle, so each 7-second cycle ends with
		// the object hidden and back at rest.
		iTween.ValueTo (gameObject, iTween.Hash ("delay",0f, "from", 0f, "to", 10f, "time", 7f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop, "oncomplete", (Action<object>)((newVal) => {
				vibrations[0].SetActive(false);
				vibrations[0].transform.localPosition = v3_0;
		} ), "onupdate", (Action<object>)((newVal) => {
				// The truncated value is 4 to 7 while newVal is in [4, 8), which is 2.8 s to 5.6 s
				// of each 7-second cycle.
				if((int)(float)newVal >= 4 && (int)(float)newVal <= 7)
				{
					vibrations[0].SetActive(true);
					// Degrees times PI/180 gives radians, so there is one full sine per unit of
					// subTime. With shakeRate 8 that is 7.2 swings per unit of newVal. At newVal
					// 4, subTime is 28.8 and sin(288°) is about -0.951, so x sits 0.951 ×
					// shakeRange left of rest.
					float subTime =(float)newVal * 0.9f * shakeRate;
					float sub = Mathf.Sin (subTime * 360f * Mathf.PI / 180f) * shakeRange;
					Vector3 toVector = new Vector3(v3_0.x + sub, v3_0.y, v3_0.z);
					vibrations[0].transform.localPosition = toVector;
				}
				else
				{
					vibrations[0].SetActive(false);
				}
		} )));

		iTween.ValueTo (gameObject, iTween.Hash ("delay",0f, "from", 0f, "to", 10f, "time", 8f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.loop, "oncomplete", (Action<object>)((newVal) => {
				vibrations[1].SetActive(false);
				vibrations[1].transform.localPosition = v3_1;
		} ), "onupdate", (Action<object>)((newVal) => {
				// The truncated value is 6 to 9 from 4.8 s to the end of each 8-second cycle. The
				// factor 1.1 gives 8.8 swings per unit, so the two objects shake out of step.
				if((int)(float)newVal >= 6 && (int)(float)newVal <= 9)
				{
					vibrations[1].SetActive(true);
					float subTime =(float)newVal * 1.1f * shakeRate;
					float sub = Mathf.Sin (subTime * 360f * Mathf.PI / 180f) * shakeRange;
					Vector3 toVector = new Vector3(v3_1.x + sub, v3_1.y, v3_1.z);
					vibrations[1].transform.localPosition = toVector;
				}
				else
				{
					vibrations[1].SetActive(false);
				}
		} )));
	}

	/// <summary>
	/// Runs one 3-second shake of both objects after a 0.5-second delay, then hides both and
	/// restores their rest positions. Only vibrations[1] is activated here; vibrations[0] is moved,
	/// but its active state is whatever the looping tweens last set.
	/// </summary>
	public void Animation_Vibrations()
	{
		iTween.ValueTo (gameObject, iTween.Hash ("delay",0.5f, "from", 0f, "to", 3f, "time", 3f, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "oncomplete", (Action<object>)((newVal) => {
				vibrations[0].SetActive(false);
				vibrations[1].SetActive(false);
				vibrations[0].transform.localPosition = v3_0;
				vibrations[1].transform.localPosition = v3_1;
		} ), "onupdate", (Action<object>)((newVal) => {
				vibrations[1].SetActive(true);
				float sub_Time_0 = (float)newVal * 0.9f * shakeRate;
				float sub_Time_1 = (float)newVal * 1.1f * shakeRate;
				float sub_0 = Mathf.Sin (sub_Time_0 * 360f * Mathf.PI / 180f) * shakeRange;
				float sub_1 = Mathf.Sin (sub_Time_1 * 360f * Mathf.PI / 180f) * shakeRange;
				Vector3 toVector_0 = new Vector3(v3_0.x + sub_0, v3_0.y, v3_0.z);
				Vector3 toVector_1 = new Vector3(v3_1.x + sub_1, v3_1.y, v3_1.z);
				vibrations[0].transform.localPosition = toVector_0;
				vibrations[1].transform.localPosition = toVector_1;
		} )));
	}

	public void Animation_SpiderJump()
	{
		spider_jump = true;
		// Tweens an offset from 0 to -moveSpiderY_Max over 2 seconds with a bounce ease, so the
		// spider falls 150 below spider_y and bounces there. The x and z positions are left as
		// they are. When the tween ends, it hands off to the climb.
		iTween.ValueTo (gameObject, iTween.Hash ("name",jumpName,"delay",0f, "from", 0f, "to", -moveSpiderY_Max, "time", 2, "easetype", iTween.EaseType.easeOutBounce, "looptype", iTween.LoopType.none, "oncomplete", (Action<object>)((newVal) => {
				Animation_SpiderClimb ();
		} ), "onupdate", (Action<object>)((newVal) => {
				float gap = (float)newVal;
				Vector3 toVector = new Vector3(spider.transform.localPosition.x, gap + spider_y, spider.transform.localPosition.z);
				spider.transform.localPosition = toVector;
		} )));
	}

	public void Animation_SpiderClimb()
	{
		// Moves the offset linearly back to 0 over 3 seconds. Only when this tween completes does
		// spider_jump clear, which lets the 10-second counter trigger the next drop.
		iTween.ValueTo (gameObject, iTween.Hash ("name",climbName,"delay",0f, "from", -moveSpiderY_Max, "to", 0f, "time", 3, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "oncomplete", (Action<object>)((newVal) => {
				spider_jump = false;
		} ), "onupdate", (Action<object>)((newVal) => {
				float gap = (float)newVal;
				Vector3 toVector = new Vector3(spider.transform.localPosition.x, gap + spider_y, spider.transform.localPosition.z);

				spider.transform.localPosition = toVector;

				// The leg angle is 180° plus 15° × sin(gap × 240°), so it swings once every 1.5
				// units of height. At gap -0.375 the sine argument is -90°, giving 165°.
				float sub = Mathf.Sin (gap * 240f * Mathf.PI / 180f);
				spider_leg.transform.rotation = Quaternion.Euler(0, 0, 15f * sub + 180);
		} )));
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void OnDestroy()
	{
		// Stops this object's running tweens so no callback touches it after it is destroyed.
		iTween.Stop (gameObject);
	}
}
