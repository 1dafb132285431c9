/*
 * Sweeps a laser fan across the camera view with staggered explosions. Awake keeps one laser at a
 * time, flips the sweep direction on each accepted spawn and starts the explosion and
 * instance-release coroutines. Update turns the group and scrolls its texture until the angle
 * leaves the forward range, then hides the group and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class LaserEffect : MonoBehaviour
{
	private IEnumerator PlayExplosion()
	{
		if (LaserEffect.isRight)
		{
			// Explosions fire 0.05 s apart, in array order for a right sweep and reversed for a
			// left one.
			for (int i = 0; i < this.explosion.Length; i++)
			{
				yield return new WaitForSeconds(0.05f);
				this.explosion[i].GetComponent<ParticleSystem>().Play();
				AudioController.sfx.Play(Sound1.instance.middleAttackEffect[2], true, false);
			}
		}
		else
		{
			for (int j = this.explosion.Length - 1; j >= 0; j--)
			{
				yield return new WaitForSeconds(0.05f);
				this.explosion[j].GetComponent<ParticleSystem>().Play();
				AudioController.sfx.Play(Sound1.instance.middleAttackEffect[2], true, false);
			}
		}
		yield break;
	}

	private IEnumerator RemoveInstance()
	{
		yield return new WaitForSeconds(0.21f);
		LaserEffect.instance = null;
		yield break;
	}

	private void Awake()
	{
		// A spawn while another laser holds instance is discarded; RemoveInstance frees the slot
		// after 0.21 s, so a new laser can start while the old one still sweeps.
		if (LaserEffect.instance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else
		{
			if (LaserEffect.isRight)
			{
				LaserEffect.isRight = false;
			}
			else
			{
				LaserEffect.isRight = true;
			}
			LaserEffect.instance = this;
			base.transform.parent = LabyrinthCamera.thisCamera.transform;
			base.transform.localPosition = new Vector3(-0.037f, 0.742f, 0.666f);
			base.transform.localEulerAngles = new Vector3(350f, 0f, 0f);
			if (LaserEffect.isRight)
			{
				this.oAngle = this.laserGroup_T.localEulerAngles.y;
				this.isNegative = 1f;
				// anglePlus starts at -90, so the added term is -27000 degrees, exactly 75 full
				// turns, and the start angle is oAngle, as in the left branch.
				this.laserGroup_T.localEulerAngles = new Vector3(0f, this.oAngle + this.anglePlus * 300f * this.isNegative, 0f);
			}
			else
			{
				this.oAngle = -this.laserGroup_T.localEulerAngles.y - 2f;
				this.isNegative = -1f;
				this.laserGroup_T.localEulerAngles = new Vector3(0f, this.oAngle, 0f);
			}
			this.laserGroup_T.gameObject.SetActive(true);
			for (int i = 0; i < this.laser_T.Length; i++)
			{
				// The top UV row is 0.7 + 0.1 × i, so laser 0 shows 70% of the texture height and
				// laser 2 shows 90%.
				this.laser_T[i].GetComponent<MeshFilter>().mesh.uv = new Vector2[]
				{
					new Vector2(0f, 0f),
					new Vector2(1f, 0f),
					new Vector2(0f, 0.7f + 0.1f * (float)i),
					new Vector2(1f, 0.7f + 0.1f * (float)i)
				};
			}
			base.StartCoroutine(this.PlayExplosion());
			base.StartCoroutine(this.RemoveInstance());
		}
	}

	private void Update()
	{
		// The group turns 1.9 × 300 = 570 degrees per second, with isNegative setting the
		// direction.
		this.anglePlus += Time.deltaTime * 1.9f;
		this.laser_Mat.SetTextureOffset("_MainTex", new Vector2(0f, this.anglePlus));
		// The sweep continues while y is below 90 or above 269; once y enters 90 to 269 the laser
		// stops.
		if (this.laserGroup_T.localEulerAngles.y < 90f || this.laserGroup_T.localEulerAngles.y > 269f)
		{
			this.laserGroup_T.localEulerAngles = new Vector3(0f, this.oAngle + this.anglePlus * 300f * this.isNegative, 0f);
		}
		else
		{
			base.enabled = false;
			this.laserGroup_T.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(base.gameObject, 1.5f);
		}
		this.laserEnd_T.LookAt(GUI3DLib.theCamera.transform);
	}

	public Transform laserEnd_T;

	public Transform laserGroup_T;

	public Transform[] laser_T;

	public static LaserEffect instance;

	public GameObject[] explosion;

	public Material laser_Mat;

	private float anglePlus = -90f;

	private float oAngle;

	private float isNegative;

	private static bool isRight;
}
