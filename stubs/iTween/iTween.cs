// Stands in for iTween (the tweening library): each call puts an iTween component on the target, which
// animates its scale, rotation or position (shake), or a plain value over the frames of the engine's loop, with the named
// easing, delay and loop type, and calls the onstart/onupdate/oncomplete callbacks (a method name sent as a
// message, or an Action<object>). At the end the animated value is exactly the one asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	const float DefaultTime = 1f;
	const EaseType DefaultEase = EaseType.easeOutExpo;

	public string type;
	public string method;
	public string _name;
	public bool isRunning;

	Hashtable tweenArguments;
	float time;
	float delay;
	float delayLeft;
	float runningTime;
	float percentage;
	bool reverse;
	bool started;
	bool isLocal;
	bool disposed;
	EaseType easeType;
	LoopType loopType;

	// start, end and (for relative moves) the last applied value of whatever is animated
	Vector3[] vector3s;
	Color[] colors;
	float[] floats;
	Rect[] rects;
	object valueKind;

	// ---- launching ----

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2)
			hashTable.Add(args[i], args[i + 1]);
		return hashTable;
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry item in args)
		{
			object v = item.Value;
			// as iTween cleans its arguments: whole numbers and doubles go on as floats (a ValueTo's handler gets a float)
			if (v is int) v = (float)(int)v;
			else if (v is long) v = (float)(long)v;
			else if (v is double) v = (float)(double)v;
			clean[item.Key.ToString().ToLower()] = v;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.Setup(clean, type, method);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		if (!args.Contains("onupdate") || !args.Contains("from") || !args.Contains("to"))
		{
			Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
			return;
		}
		object from = args["from"];
		if (!(from is float || from is int || from is long || from is double || from is Vector2 || from is Vector3 || from is Color || from is Rect))
		{
			// as iTween does: other kinds of value are refused, and nothing is tweened
			Debug.LogError("iTween Error: ValueTo() only works with interpolating Vector3s, Vector2s, floats, ints, Rects and Colors!");
			return;
		}
		Launch(target, args, "value", "to");
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "scale", "to");
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "add");
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, "rotate", "by");
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		ShakePosition(target, Hash("amount", amount, "time", time));
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, "shake", "position");
	}

	// ---- control ----

	public static void Stop()
	{
		foreach (iTween item in FindObjectsOfType<iTween>())
			item.Dispose();
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween item in target.GetComponents<iTween>())
			item.Dispose();
	}

	// ---- the running tween ----

	void Setup(Hashtable args, string type, string method)
	{
		tweenArguments = args;
		this.type = type;
		this.method = method;
		_name = args.Contains("name") ? (string)args["name"] : null;
		time = args.Contains("time") ? (float)args["time"] : DefaultTime;
		delay = args.Contains("delay") ? (float)args["delay"] : 0f;
		delayLeft = delay;
		isLocal = args.Contains("islocal") && (bool)args["islocal"];
		easeType = DefaultEase;
		if (args.Contains("easetype"))
		{
			object e = args["easetype"];
			easeType = e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
		}
		loopType = LoopType.none;
		if (args.Contains("looptype"))
		{
			object l = args["looptype"];
			loopType = l is LoopType ? (LoopType)l : (LoopType)Enum.Parse(typeof(LoopType), l.ToString(), true);
		}
	}

	void Update()
	{
		if (tweenArguments == null || disposed)
			return;
		if (!isRunning)
		{
			delayLeft -= Time.deltaTime;
			if (delayLeft > 0f)
				return;
			// The started flag makes onstart fire only on the first start here; iTween calls
			// onstart again each time a looping tween restarts after its delay.
			if (!started)
				TweenStart();
			isRunning = true;
		}
		if (!reverse ? percentage < 1f : percentage > 0f)
			TweenUpdate();
		else
			TweenComplete();
	}

	void TweenStart()
	{
		started = true;
		CallBack("onstart");
		ConflictCheck();
		GenerateTargets();
		if (tweenArguments.Contains("speed"))
		{
			float distance = TweenDistance();
			time = distance / (float)tweenArguments["speed"];
		}
	}

	// A newer tween of the same kind on the same object takes over from an older one.
	void ConflictCheck()
	{
		if (type == "value")
			return;
		// This stub always stops the older started tween of the same type. iTween compares the
		// arguments of a running tween of the same type and method, and if they are all equal it
		// drops the new tween instead.
		foreach (iTween item in GetComponents<iTween>())
		{
			if (item != this && item.started && !item.disposed && item.type == type)
				item.Dispose();
		}
	}

	void TweenUpdate()
	{
		Apply();
		CallBack("onupdate");
		// The tween always advances by scaled game time. The "ignoretimescale" argument is never
		// read here, while iTween then advances by real time.
		runningTime += Time.deltaTime;
		float p = time > 0f ? runningTime / time : 1f;
		percentage = reverse ? 1f - p : p;
	}

	void TweenComplete()
	{
		isRunning = false;
		percentage = percentage > .5f ? 1f : 0f;
		Apply();
		if (type == "value")
			CallBack("onupdate");
		if (loopType == LoopType.none)
			Dispose();
		else
			TweenLoop();
		CallBack("oncomplete");
	}

	void TweenLoop()
	{
		runningTime = 0f;
		if (loopType == LoopType.loop)
		{
			percentage = 0f;
			Apply();
		}
		else
		{
			reverse = !reverse;
		}
		delayLeft = delay;
	}

	void Dispose()
	{
		disposed = true;
		isRunning = false;
		Destroy(this);
	}

	void CallBack(string callbackType)
	{
		if (!tweenArguments.Contains(callbackType))
			return;
		object callback = tweenArguments[callbackType];
		object param = tweenArguments[callbackType + "params"];
		Action<object> action = callback as Action<object>;
		if (action != null)
		{
			action(param);
			return;
		}
		GameObject target = tweenArguments.Contains(callbackType + "target") ? (GameObject)tweenArguments[callbackType + "target"] : gameObject;
		target.SendMessage((string)callback, param, SendMessageOptions.DontRequireReceiver);
	}

	// ---- start and end values ----

	Vector3 ArgVector(string key, Vector3 current)
	{
		Vector3 v = current;
		if (tweenArguments.Contains(key))
		{
			object o = tweenArguments[key];
			if (o is Transform)
			{
				Transform t = (Transform)o;
				v = t.localScale;
			}
			else
			{
				v = (Vector3)o;
			}
		}
		if (tweenArguments.Contains("x")) v.x = (float)tweenArguments["x"];
		if (tweenArguments.Contains("y")) v.y = (float)tweenArguments["y"];
		if (tweenArguments.Contains("z")) v.z = (float)tweenArguments["z"];
		return v;
	}

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	// relative turns (RotateAdd, RotateBy) go in the object's own axes unless "space" says otherwise
	Space RelativeSpace
	{
		get { return tweenArguments.Contains("space") ? (Space)tweenArguments["space"] : Space.Self; }
	}

	void GenerateTargets()
	{
		vector3s = new Vector3[3];
		switch (type)
		{
		case "value":
			GenerateValueTargets();
			break;
		case "scale":
			vector3s[0] = transform.localScale;
			vector3s[1] = ArgVector("scale", vector3s[0]);
			break;
		case "rotate":
			vector3s[1] = ArgVector("amount", Vector3.zero);
			if (method == "by")
				vector3s[1] *= 360f;
			break;
		case "shake":
			vector3s[0] = Position;
			vector3s[1] = ArgVector("amount", Vector3.zero);
			break;
		}
	}

	void GenerateValueTargets()
	{
		object from = tweenArguments["from"];
		object to = tweenArguments["to"];
		valueKind = from;
		if (from is float)
		{
			floats = new float[] { (float)from, (float)to, 0f };
		}
		else if (from is Vector2)
		{
			vector3s[0] = (Vector2)from;
			vector3s[1] = (Vector2)to;
		}
		else if (from is Vector3)
		{
			vector3s[0] = (Vector3)from;
			vector3s[1] = (Vector3)to;
		}
		else if (from is Color)
		{
			colors = new Color[] { (Color)from, (Color)to, (Color)from };
		}
		else if (from is Rect)
		{
			rects = new Rect[] { (Rect)from, (Rect)to, (Rect)from };
		}
	}

	float TweenDistance()
	{
		if (floats != null)
			return Math.Abs(floats[1] - floats[0]);
		if (type == "rotate")
			return vector3s[1].magnitude;
		return Vector3.Distance(vector3s[0], vector3s[1]);
	}

	// ---- applying the eased value ----

	void Apply()
	{
		// dialled in at the end: every curve ends exactly on the target (easeOutExpo alone would stop short)
		float t = percentage >= 1f ? 1f : Ease(easeType, percentage);
		switch (type)
		{
		case "value":
			tweenArguments["onupdateparams"] = CurrentValue(t);
			break;
		case "scale":
			transform.localScale = Vector3.LerpUnclamped(vector3s[0], vector3s[1], t);
			break;
		case "rotate":
			Vector3 now = Vector3.LerpUnclamped(Vector3.zero, vector3s[1], t);
			transform.Rotate(now - vector3s[2], RelativeSpace);
			vector3s[2] = now;
			break;
		case "shake":
			float diminishing = 1f - percentage;
			Vector3 a = vector3s[1] * diminishing;
			Position = vector3s[0] + new Vector3(UnityEngine.Random.Range(-a.x, a.x), UnityEngine.Random.Range(-a.y, a.y), UnityEngine.Random.Range(-a.z, a.z));
			break;
		}
	}

	object CurrentValue(float t)
	{
		if (valueKind is float)
			return floats[0] + (floats[1] - floats[0]) * t;
		if (valueKind is Vector2)
			return (Vector2)Vector3.LerpUnclamped(vector3s[0], vector3s[1], t);
		if (valueKind is Vector3)
			return Vector3.LerpUnclamped(vector3s[0], vector3s[1], t);
		if (valueKind is Color)
			return Color.LerpUnclamped(colors[0], colors[1], t);
		Rect r0 = rects[0], r1 = rects[1];
		return new Rect(r0.x + (r1.x - r0.x) * t, r0.y + (r1.y - r0.y) * t, r0.width + (r1.width - r0.width) * t, r0.height + (r1.height - r0.height) * t);
	}

	// ---- easing: the share of the way done at a given share of the time (Penner's curves) ----

	static float Ease(EaseType ease, float v)
	{
		switch (ease)
		{
		case EaseType.easeInQuad: return v * v;
		case EaseType.easeOutQuad: return -v * (v - 2f);
		case EaseType.easeInOutQuad: v *= 2f; if (v < 1f) return 0.5f * v * v; v--; return -0.5f * (v * (v - 2f) - 1f);
		case EaseType.easeInCubic: return v * v * v;
		case EaseType.easeOutCubic: v--; return v * v * v + 1f;
		case EaseType.easeInOutCubic: v *= 2f; if (v < 1f) return 0.5f * v * v * v; v -= 2f; return 0.5f * (v * v * v + 2f);
		case EaseType.easeInQuart: return v * v * v * v;
		case EaseType.easeOutQuart: v--; return -(v * v * v * v - 1f);
		case EaseType.easeInOutQuart: v *= 2f; if (v < 1f) return 0.5f * v * v * v * v; v -= 2f; return -0.5f * (v * v * v * v - 2f);
		case EaseType.easeInQuint: return v * v * v * v * v;
		case EaseType.easeOutQuint: v--; return v * v * v * v * v + 1f;
		case EaseType.easeInOutQuint: v *= 2f; if (v < 1f) return 0.5f * v * v * v * v * v; v -= 2f; return 0.5f * (v * v * v * v * v + 2f);
		case EaseType.easeInSine: return -Mathf.Cos(v * (Mathf.PI * 0.5f)) + 1f;
		case EaseType.easeOutSine: return Mathf.Sin(v * (Mathf.PI * 0.5f));
		case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * v) - 1f);
		case EaseType.easeInExpo: return Mathf.Pow(2f, 10f * (v - 1f));
		case EaseType.easeOutExpo: return -Mathf.Pow(2f, -10f * v) + 1f;
		case EaseType.easeInOutExpo: v *= 2f; if (v < 1f) return 0.5f * Mathf.Pow(2f, 10f * (v - 1f)); v--; return 0.5f * (-Mathf.Pow(2f, -10f * v) + 2f);
		case EaseType.easeInCirc: return -(Mathf.Sqrt(1f - v * v) - 1f);
		case EaseType.easeOutCirc: v--; return Mathf.Sqrt(1f - v * v);
		case EaseType.easeInOutCirc: v *= 2f; if (v < 1f) return -0.5f * (Mathf.Sqrt(1f - v * v) - 1f); v -= 2f; return 0.5f * (Mathf.Sqrt(1f - v * v) + 1f);
		case EaseType.spring:
			v = Mathf.Clamp01(v);
			return (Mathf.Sin(v * Mathf.PI * (0.2f + 2.5f * v * v * v)) * Mathf.Pow(1f - v, 2.2f) + v) * (1f + (1.2f * (1f - v)));
		case EaseType.easeInBounce: return 1f - Bounce(1f - v);
		case EaseType.easeOutBounce: return Bounce(v);
		case EaseType.easeInOutBounce: return v < 0.5f ? (1f - Bounce(1f - v * 2f)) * 0.5f : Bounce(v * 2f - 1f) * 0.5f + 0.5f;
		case EaseType.easeInBack: { const float s = 1.70158f; return v * v * ((s + 1f) * v - s); }
		case EaseType.easeOutBack: { const float s = 1.70158f; v--; return v * v * ((s + 1f) * v + s) + 1f; }
		case EaseType.easeInOutBack:
			{
				float s = 1.70158f * 1.525f;
				v *= 2f;
				if (v < 1f) return 0.5f * (v * v * ((s + 1f) * v - s));
				v -= 2f;
				return 0.5f * (v * v * ((s + 1f) * v + s) + 2f);
			}
		case EaseType.easeInElastic: return Elastic(v, 0);
		case EaseType.easeOutElastic: return Elastic(v, 1);
		case EaseType.easeInOutElastic: return Elastic(v, 2);
		default: return v;
		}
	}

	static float Bounce(float v)
	{
		if (v < 1f / 2.75f) return 7.5625f * v * v;
		if (v < 2f / 2.75f) { v -= 1.5f / 2.75f; return 7.5625f * v * v + .75f; }
		if (v < 2.5f / 2.75f) { v -= 2.25f / 2.75f; return 7.5625f * v * v + .9375f; }
		v -= 2.625f / 2.75f;
		return 7.5625f * v * v + .984375f;
	}

	// mode 0: in, 1: out, 2: in and out
	static float Elastic(float v, int mode)
	{
		if (v <= 0f) return 0f;
		if (v >= 1f) return 1f;
		float p = mode == 2 ? 0.3f * 1.5f : 0.3f;
		float s = p / 4f;
		if (mode == 0)
		{
			v -= 1f;
			return -(Mathf.Pow(2f, 10f * v) * Mathf.Sin((v - s) * (2f * Mathf.PI) / p));
		}
		if (mode == 1)
			return Mathf.Pow(2f, -10f * v) * Mathf.Sin((v - s) * (2f * Mathf.PI) / p) + 1f;
		v = v * 2f - 1f;
		if (v < 0f)
			return -0.5f * (Mathf.Pow(2f, 10f * v) * Mathf.Sin((v - s) * (2f * Mathf.PI) / p));
		return Mathf.Pow(2f, -10f * v) * Mathf.Sin((v - s) * (2f * Mathf.PI) / p) * 0.5f + 1f;
	}
}
