/*
 * Flies an object from a start point to an aim point in a set time. Init solves the starting
 * velocities, Update integrates them each frame, and at the end time the object snaps to the aim
 * point and the component disables itself.
 */
using UnityEngine;

public class DropSoulAnimation : MonoBehaviour
{
	public DropSoulAnimation Init(Vector3 startPos, Vector3 aimPos, float aimTime, float gravity = 10f, float force = -0.5f)
	{
		this._startPos = startPos;
		this._aimPos = aimPos;
		this._aimTime = aimTime;
		this._gravity = gravity;
		this._force = force;
		float distanceY = this._aimPos.y - this._startPos.y;
		float distanceX = this._aimPos.x - this._startPos.x;
		// Solves for landing on dy at time T under constant acceleration: dy 0, T 1 and gravity 10
		// give -5, so the object dips and climbs back.
		this._verVel = distanceY / this._aimTime - this._gravity * this._aimTime / 2f;
		this._horVel = distanceX / this._aimTime;
		base.transform.position = this._startPos;
		return this;
	}

	private void Reached()
	{
		base.enabled = false;
	}

	private void Update()
	{
		Vector3 position = base.transform.position;
		this._countTime += Time.deltaTime;
		// The divide by 1.05 and the horizontal force bend the path off the solved arc; the snap
		// at _aimTime still lands it on aimPos.
		position.y += this._verVel * Time.deltaTime / 1.05f;
		position.x += this._horVel * Time.deltaTime;
		this._verVel += this._gravity * Time.deltaTime;
		this._horVel += this._force * Time.deltaTime;
		if (this._countTime >= this._aimTime)
		{
			this.Reached();
			base.transform.position = this._aimPos;
		}
		else
		{
			base.transform.position = position;
		}
	}

	private float _countTime;

	private float _aimTime;

	private Vector3 _startPos;

	private Vector3 _aimPos;

	private float _verVel;

	private float _horVel;

	private float _gravity;

	private float _force;
}
