// Stands in for iTween (the tweening library): the move, rotate-to, colour, fade and audio tweens, the "from"
// forms, paths (PointOnPath, PutOnPath), and pause, resume, count and stop by name. Each runs as an iTween
// component over the engine's frames with the same delay, easing, loop and callbacks as the other tweens:
// the eased share of the way (0 to 1) is applied to the start and end values taken when the tween starts.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class iTween
{
	// The kind of a tween launched here (move, rotate, color, audio, scale); null for the others.
	string extraKind;
	string extraMethod;
	// Start and end values taken when the tween starts, per object coloured / the one thing moved.
	Vector3 extraFrom;
	Vector3 extraTo;
	Vector3 extraLast;
	List<Material> extraMaterials;
	List<Color> extraFromColors;
	List<Color> extraToColors;
	AudioSource extraAudio;
	float extraFromVolume, extraToVolume, extraFromPitch, extraToPitch;
	object userOnStart, userOnUpdate, userOnUpdateParams, userOnStartParams;
	bool isPaused;

	// ---- launching ----

	static Hashtable Clean(Hashtable args)
	{
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry item in args)
		{
			object v = item.Value;
			if (v is int) v = (float)(int)v;
			else if (v is double) v = (float)(double)v;
			clean[item.Key.ToString().ToLower()] = v;
		}
		return clean;
	}

	static void LaunchExtra(GameObject target, Hashtable args, string kind, string method)
	{
		if (target == null || args == null)
			return;
		Hashtable clean = Clean(args);
		iTween tween = target.AddComponent<iTween>();
		tween.extraKind = kind;
		tween.extraMethod = method;
		tween.userOnStart = clean["onstart"];
		tween.userOnStartParams = clean["onstartparams"];
		tween.userOnUpdate = clean["onupdate"];
		tween.userOnUpdateParams = clean["onupdateparams"];
		// the tween runs as a value tween of the share of the way done; applying it is ours
		clean["from"] = 0f;
		clean["to"] = 1f;
		clean["onstart"] = (Action<object>)(o => tween.ExtraStart());
		clean["onupdate"] = (Action<object>)(o => tween.ExtraUpdate(o is float ? (float)o : 0f));
		tween.Setup(clean, "value", "to");
	}

	void InvokeUser(object callback, object param, string callbackType)
	{
		if (callback == null)
			return;
		Action<object> action = callback as Action<object>;
		if (action != null)
		{
			action(param);
			return;
		}
		GameObject target = tweenArguments.Contains(callbackType + "target") ? (GameObject)tweenArguments[callbackType + "target"] : gameObject;
		target.SendMessage(callback.ToString(), param, SendMessageOptions.DontRequireReceiver);
	}

	// Takes the start and end values (as iTween does when a tween starts, after its delay); a newer tween
	// of the same kind on the object takes over from an older one.
	void ExtraStart()
	{
		InvokeUser(userOnStart, userOnStartParams, "onstart");
		foreach (iTween item in GetComponents<iTween>())
		{
			if (item != this && item.started && !item.disposed && item.extraKind == extraKind)
				item.Dispose();
		}
		float distance = 0f;
		switch (extraKind)
		{
		case "move":
			extraFrom = Position;
			if (extraMethod == "by")
			{
				extraTo = ArgVector("amount", Vector3.zero);
				extraFrom = Vector3.zero;
				extraLast = Vector3.zero;
			}
			else
			{
				extraTo = ArgPosition("position", extraFrom);
			}
			distance = Vector3.Distance(extraFrom, extraTo);
			break;
		case "rotate":
			extraFrom = isLocal ? transform.localEulerAngles : transform.eulerAngles;
			Vector3 to = ArgRotation("rotation", extraFrom);
			// the short way round each axis
			extraTo = new Vector3(extraFrom.x + ShortAngle(extraFrom.x, to.x), extraFrom.y + ShortAngle(extraFrom.y, to.y), extraFrom.z + ShortAngle(extraFrom.z, to.z));
			distance = Vector3.Distance(extraFrom, extraTo);
			break;
		case "scale":
			extraFrom = transform.localScale;
			extraTo = ArgVector("scale", extraFrom);
			distance = Vector3.Distance(extraFrom, extraTo);
			break;
		case "color":
			GenerateColorTargets();
			distance = 1f;
			break;
		case "audio":
			extraAudio = tweenArguments.Contains("audiosource") ? (AudioSource)tweenArguments["audiosource"] : GetComponent<AudioSource>();
			if (extraAudio != null)
			{
				extraFromVolume = extraAudio.volume;
				extraFromPitch = extraAudio.pitch;
				extraToVolume = tweenArguments.Contains("volume") ? (float)tweenArguments["volume"] : extraFromVolume;
				extraToPitch = tweenArguments.Contains("pitch") ? (float)tweenArguments["pitch"] : extraFromPitch;
			}
			distance = 1f;
			break;
		}
		if (tweenArguments.Contains("speed"))
		{
			float speed = (float)tweenArguments["speed"];
			time = speed > 0f ? distance / speed : 0f;
			tweenArguments.Remove("speed");
		}
	}

	// t: the eased share of the way done (may pass 0 or 1 for the springy eases).
	void ExtraUpdate(float t)
	{
		if (started)
		{
			switch (extraKind)
			{
			case "move":
				if (extraMethod == "by")
				{
					Vector3 now = Vector3.LerpUnclamped(Vector3.zero, extraTo, t);
					transform.Translate(now - extraLast, RelativeSpace);
					extraLast = now;
				}
				else
				{
					Position = Vector3.LerpUnclamped(extraFrom, extraTo, t);
				}
				break;
			case "rotate":
				Vector3 e = Vector3.LerpUnclamped(extraFrom, extraTo, t);
				if (isLocal) transform.localRotation = Quaternion.Euler(e); else transform.rotation = Quaternion.Euler(e);
				break;
			case "scale":
				transform.localScale = Vector3.LerpUnclamped(extraFrom, extraTo, t);
				break;
			case "color":
				for (int i = 0; i < extraMaterials.Count; i++)
					extraMaterials[i].color = Color.LerpUnclamped(extraFromColors[i], extraToColors[i], t);
				break;
			case "audio":
				if (extraAudio != null)
				{
					extraAudio.volume = extraFromVolume + (extraToVolume - extraFromVolume) * t;
					extraAudio.pitch = extraFromPitch + (extraToPitch - extraFromPitch) * t;
				}
				break;
			}
		}
		InvokeUser(userOnUpdate, userOnUpdateParams, "onupdate");
	}

	// The turn from one angle to another the short way round (-180 to 180 degrees).
	static float ShortAngle(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	// "position" as a Vector3 or a Transform (its position), then single axes.
	Vector3 ArgPosition(string key, Vector3 current)
	{
		Vector3 v = current;
		if (tweenArguments.Contains(key))
		{
			object o = tweenArguments[key];
			if (o is Transform)
				v = isLocal ? ((Transform)o).localPosition : ((Transform)o).position;
			else
				v = (Vector3)o;
		}
		if (tweenArguments.Contains("x")) v.x = (float)tweenArguments["x"];
		if (tweenArguments.Contains("y")) v.y = (float)tweenArguments["y"];
		if (tweenArguments.Contains("z")) v.z = (float)tweenArguments["z"];
		return v;
	}

	Vector3 ArgRotation(string key, Vector3 current)
	{
		Vector3 v = current;
		if (tweenArguments.Contains(key))
		{
			object o = tweenArguments[key];
			if (o is Transform)
				v = isLocal ? ((Transform)o).localEulerAngles : ((Transform)o).eulerAngles;
			else
				v = (Vector3)o;
		}
		if (tweenArguments.Contains("x")) v.x = (float)tweenArguments["x"];
		if (tweenArguments.Contains("y")) v.y = (float)tweenArguments["y"];
		if (tweenArguments.Contains("z")) v.z = (float)tweenArguments["z"];
		return v;
	}

	// The materials of the renderers on the object (and its children unless "includechildren" is false),
	// each from its own colour to the colour asked for ("color", then "r", "g", "b", "a" / "alpha").
	void GenerateColorTargets()
	{
		extraMaterials = new List<Material>();
		extraFromColors = new List<Color>();
		extraToColors = new List<Color>();
		object[] back = tweenArguments["_colorback"] as object[];
		if (back != null)
		{
			// ColorFrom: from the colours set at launch back to each renderer's own
			List<Material> ms = (List<Material>)back[0];
			List<Color> cs = (List<Color>)back[1];
			for (int i = 0; i < ms.Count; i++)
			{
				extraMaterials.Add(ms[i]);
				extraFromColors.Add(ms[i].color);
				extraToColors.Add(cs[i]);
			}
			return;
		}
		bool children = !tweenArguments.Contains("includechildren") || (bool)tweenArguments["includechildren"];
		Renderer[] renderers = children ? GetComponentsInChildren<Renderer>(true) : GetComponents<Renderer>();
		foreach (Renderer r in renderers)
		{
			Material m = r.material;
			if (m == null)
				continue;
			extraMaterials.Add(m);
			extraFromColors.Add(m.color);
			extraToColors.Add(TargetColor(m.color));
		}
	}

	Color TargetColor(Color current)
	{
		Color c = current;
		if (tweenArguments.Contains("color"))
			c = (Color)tweenArguments["color"];
		if (tweenArguments.Contains("r")) c.r = (float)tweenArguments["r"];
		if (tweenArguments.Contains("g")) c.g = (float)tweenArguments["g"];
		if (tweenArguments.Contains("b")) c.b = (float)tweenArguments["b"];
		if (tweenArguments.Contains("a")) c.a = (float)tweenArguments["a"];
		if (tweenArguments.Contains("alpha")) c.a = (float)tweenArguments["alpha"];
		return c;
	}

	// ---- moving ----

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		LaunchExtra(target, args, "move", "to");
	}

	// Puts the object at the position asked for at once and moves it back to where it was.
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		if (target == null || args == null)
			return;
		Hashtable clean = Clean(args);
		bool local = clean.Contains("islocal") && (bool)clean["islocal"];
		Vector3 here = local ? target.transform.localPosition : target.transform.position;
		Vector3 from = here;
		if (clean.Contains("position"))
		{
			object o = clean["position"];
			from = o is Transform ? (local ? ((Transform)o).localPosition : ((Transform)o).position) : (Vector3)o;
		}
		if (clean.Contains("x")) from.x = (float)clean["x"];
		if (clean.Contains("y")) from.y = (float)clean["y"];
		if (clean.Contains("z")) from.z = (float)clean["z"];
		if (local) target.transform.localPosition = from; else target.transform.position = from;
		clean.Remove("x");
		clean.Remove("y");
		clean.Remove("z");
		clean["position"] = here;
		MoveTo(target, clean);
	}

	// Moves by "amount" (or "x", "y", "z") in the object's own axes unless "space" says otherwise.
	public static void MoveBy(GameObject target, Hashtable args)
	{
		LaunchExtra(target, args, "move", "by");
	}

	// ---- rotating, scaling ----

	public static void RotateTo(GameObject target, Hashtable args)
	{
		LaunchExtra(target, args, "rotate", "to");
	}

	// Puts the object at the scale asked for at once and scales it back to what it was.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		if (target == null || args == null)
			return;
		Hashtable clean = Clean(args);
		Vector3 here = target.transform.localScale;
		Vector3 from = here;
		if (clean.Contains("scale"))
		{
			object o = clean["scale"];
			from = o is Transform ? ((Transform)o).localScale : (Vector3)o;
		}
		if (clean.Contains("x")) from.x = (float)clean["x"];
		if (clean.Contains("y")) from.y = (float)clean["y"];
		if (clean.Contains("z")) from.z = (float)clean["z"];
		target.transform.localScale = from;
		clean.Remove("x");
		clean.Remove("y");
		clean.Remove("z");
		clean["scale"] = here;
		LaunchExtra(target, clean, "scale", "from");
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		ScaleFrom(target, Hash("scale", scale, "time", time));
	}

	// ---- colour, fading, audio ----

	public static void ColorTo(GameObject target, Hashtable args)
	{
		LaunchExtra(target, args, "color", "to");
	}

	// Sets the colours asked for at once and tweens back to the colours the renderers had.
	public static void ColorFrom(GameObject target, Hashtable args)
	{
		if (target == null || args == null)
			return;
		Hashtable clean = Clean(args);
		bool children = !clean.Contains("includechildren") || (bool)clean["includechildren"];
		Renderer[] renderers = children ? target.GetComponentsInChildren<Renderer>(true) : target.GetComponents<Renderer>();
		List<Material> materials = new List<Material>();
		List<Color> back = new List<Color>();
		foreach (Renderer r in renderers)
		{
			Material m = r.material;
			if (m == null)
				continue;
			Color c = m.color;
			materials.Add(m);
			back.Add(c);
			if (clean.Contains("color")) c = (Color)clean["color"];
			if (clean.Contains("r")) c.r = (float)clean["r"];
			if (clean.Contains("g")) c.g = (float)clean["g"];
			if (clean.Contains("b")) c.b = (float)clean["b"];
			if (clean.Contains("a")) c.a = (float)clean["a"];
			if (clean.Contains("alpha")) c.a = (float)clean["alpha"];
			m.color = c;
		}
		clean.Remove("color"); clean.Remove("r"); clean.Remove("g"); clean.Remove("b"); clean.Remove("a"); clean.Remove("alpha");
		// the way back goes to each renderer's own colour
		clean["_colorback"] = new object[] { materials, back };
		LaunchExtra(target, clean, "color", "from");
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Hashtable clean = Clean(args);
		if (clean.Contains("amount") && !clean.Contains("alpha"))
			clean["alpha"] = clean["amount"];
		ColorTo(target, clean);
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		FadeTo(target, Hash("alpha", alpha, "time", time));
	}

	public static void FadeFrom(GameObject target, Hashtable args)
	{
		Hashtable clean = Clean(args);
		if (clean.Contains("amount") && !clean.Contains("alpha"))
			clean["alpha"] = clean["amount"];
		ColorFrom(target, clean);
	}

	// Tweens an AudioSource's volume and pitch ("audiosource", or the one on the object).
	public static void AudioTo(GameObject target, Hashtable args)
	{
		LaunchExtra(target, args, "audio", "to");
	}

	// ---- paths ----

	// The point at a share of the way along a smooth curve (Catmull-Rom) through the points.
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path == null || path.Length == 0)
			return Vector3.zero;
		if (path.Length == 1)
			return path[0];
		return Interp(PathControlPointGenerator(path), Mathf.Clamp01(percent));
	}

	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	// The points with one more at each end, continuing the first and last steps (or closing the loop).
	static Vector3[] PathControlPointGenerator(Vector3[] path)
	{
		Vector3[] pts = new Vector3[path.Length + 2];
		Array.Copy(path, 0, pts, 1, path.Length);
		pts[0] = pts[1] + (pts[1] - pts[2]);
		pts[pts.Length - 1] = pts[pts.Length - 2] + (pts[pts.Length - 2] - pts[pts.Length - 3]);
		if (pts[1] == pts[pts.Length - 2])
		{
			pts[0] = pts[pts.Length - 3];
			pts[pts.Length - 1] = pts[2];
		}
		return pts;
	}

	static Vector3 Interp(Vector3[] pts, float t)
	{
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		float u = t * numSections - currPt;
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
		return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	// ---- control ----

	// Holds the object's tweens where they are (no frames pass for them) until Resume.
	public static void Pause(GameObject target)
	{
		if (target == null)
			return;
		foreach (iTween item in target.GetComponents<iTween>())
		{
			if (item.disposed)
				continue;
			item.isPaused = true;
			item.enabled = false;
		}
	}

	public static void Resume(GameObject target)
	{
		if (target == null)
			return;
		foreach (iTween item in target.GetComponents<iTween>())
		{
			if (!item.isPaused)
				continue;
			item.isPaused = false;
			item.enabled = true;
		}
	}

	// Tweens still on the object.
	public static int Count(GameObject target)
	{
		if (target == null)
			return 0;
		int n = 0;
		foreach (iTween item in target.GetComponents<iTween>())
			if (!item.disposed)
				n++;
		return n;
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		if (target == null)
			return;
		Stop(target);
		if (includechildren)
			foreach (Transform child in target.transform)
				Stop(child.gameObject, true);
	}

	// Stops every tween launched with that "name".
	public static void StopByName(string name)
	{
		foreach (iTween item in FindObjectsOfType<iTween>())
		{
			if (item._name == name && !item.disposed)
				item.Dispose();
		}
	}
}
