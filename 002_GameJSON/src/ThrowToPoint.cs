/*
 * Moves the object along an arc from a start point to an aim point over a fixed time, then snaps
 * to the aim point and disables itself.
 */
using UnityEngine;

public class ThrowToPoint : MonoBehaviour
{
	private float _countTime;
	private float _aimTime;
	private Vector3 _startPos;
	private Vector3 _aimPos;
	private float _verVel;
	private float _horVel;
	private float _gravity;

	public ThrowToPoint Init(Vector3 startPos, Vector3 aimPos, float aimTime, float gravity = 10f)
	{
		_startPos = startPos;
		_aimPos = aimPos;
		_aimTime = aimTime;
		_gravity = gravity;

		float ver = _aimPos.y - _startPos.y;
		float hor = _aimPos.x - _startPos.x;
		// Chosen so that vel * T + gravity * T² / 2 equals the vertical distance at aimTime.
		_verVel = ver / _aimTime - _gravity * _aimTime / 2f;
		_horVel = hor / _aimTime;
		transform.position = _startPos;
		return this;
	}

	void Reached()
	{
		this.enabled = false;
	}

	void Update()
	{
		Vector3 pos = transform.position;
		_countTime += Time.deltaTime;

		pos.y += _verVel * Time.deltaTime / 1.05f;
		pos.x += _horVel * Time.deltaTime;
		_verVel += _gravity * Time.deltaTime;

		// On arrival the exact aim point is set; until then z keeps its start value.
		if (_countTime >= _aimTime)
		{
			Reached();
			transform.position = _aimPos;
		}
		else
		{
			transform.position = pos;
		}
	}
}
