using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a jagged lightning bolt with the LineRenderer on this object, from StartObject (or
/// StartPosition) to EndObject (or EndPosition; the positions are offsets when an object is set).
/// Trigger draws a new bolt at once; while ManualMode is off a new one is drawn every
/// ChaosFactor-scaled interval. Generations sets how often the segments are split.
/// </summary>
public class LightningBoltScript : MonoBehaviour
{
	public GameObject StartObject;
	public Vector3 StartPosition;
	public GameObject EndObject;
	public Vector3 EndPosition;
	public int Generations = 6;
	public float Duration = 0.05f;
	public float ChaosFactor = 0.15f;
	public bool ManualMode;

	LineRenderer _lineRenderer;
	float _timer;
	readonly List<Vector3> _points = new List<Vector3>();

	void Awake()
	{
		_lineRenderer = GetComponent<LineRenderer>();
	}

	void Update()
	{
		if (ManualMode)
		{
			return;
		}
		_timer -= Time.deltaTime;
		if (_timer <= 0f)
		{
			Trigger();
			_timer = Duration;
		}
	}

	Vector3 Start3()
	{
		return StartObject != null ? StartObject.transform.position + StartPosition : StartPosition;
	}

	Vector3 End3()
	{
		return EndObject != null ? EndObject.transform.position + EndPosition : EndPosition;
	}

	/// <summary>Draws a new bolt now.</summary>
	public void Trigger()
	{
		_points.Clear();
		_points.Add(Start3());
		_points.Add(End3());
		float offset = (End3() - Start3()).magnitude * ChaosFactor;
		for (int g = 0; g < Generations; g++)
		{
			for (int i = _points.Count - 1; i > 0; i--)
			{
				Vector3 a = _points[i - 1];
				Vector3 b = _points[i];
				Vector3 mid = (a + b) * 0.5f;
				Vector3 dir = (b - a).normalized;
				Vector3 normal = new Vector3(-dir.y, dir.x, 0f);
				mid += normal * Random.Range(-offset, offset);
				_points.Insert(i, mid);
			}
			offset *= 0.5f;
		}
		if (_lineRenderer == null)
		{
			_lineRenderer = GetComponent<LineRenderer>();
		}
		if (_lineRenderer != null)
		{
			_lineRenderer.positionCount = _points.Count;
			_lineRenderer.SetPositions(_points.ToArray());
		}
	}
}
