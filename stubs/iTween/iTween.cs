// Stands in for the iTween tween library. Each tween is an iTween component on the object it
// animates, advanced in its Update by Time.deltaTime (unscaledDeltaTime with "ignoretimescale");
// onupdate/oncomplete go out through SendMessage to their target (the tweened object by default).
// Keys are case-insensitive; "easetype" and "looptype" take a name or the enum.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		linear, spring, punch
	}

	public enum LoopType { none, loop, pingPong }

	private enum Kind { MoveTo, MoveBy, ScaleTo, ScaleBy, RotateAdd, ShakeRotation, ValueTo }

	private static List<iTween> tweens = new List<iTween>();

	private Kind kind;
	private Hashtable args;
	private float time;
	private float elapsed;
	private EaseType ease;
	private LoopType loop;
	private bool local;
	private bool ignoreTimeScale;
	private bool paused;
	private bool begun;
	private object from;
	private object to;
	private IList<Vector3> path;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { launch(target, args, Kind.MoveTo); }
	public static void MoveBy(GameObject target, Hashtable args) { launch(target, args, Kind.MoveBy); }
	public static void ScaleTo(GameObject target, Hashtable args) { launch(target, args, Kind.ScaleTo); }
	public static void ScaleBy(GameObject target, Hashtable args) { launch(target, args, Kind.ScaleBy); }
	public static void RotateAdd(GameObject target, Hashtable args) { launch(target, args, Kind.RotateAdd); }
	public static void ShakeRotation(GameObject target, Hashtable args) { launch(target, args, Kind.ShakeRotation); }
	public static void ValueTo(GameObject target, Hashtable args) { launch(target, args, Kind.ValueTo); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	public static void Pause()
	{
		foreach (iTween tween in tweens)
		{
			tween.paused = true;
		}
	}

	public static void Resume()
	{
		foreach (iTween tween in tweens)
		{
			tween.paused = false;
		}
	}

	private static void launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		// A "speed" key, which iTween accepts in place of "time", is ignored here: the tween still
		// lasts "time", or 1 second.
		tween.time = tween.number("time", 1f);
		tween.elapsed = -tween.number("delay", 0f);
		tween.ease = args.Contains("easetype") ? parse<EaseType>(args["easetype"]) : EaseType.easeOutExpo;
		tween.loop = args.Contains("looptype") ? parse<LoopType>(args["looptype"]) : LoopType.none;
		tween.local = args.Contains("islocal") && (bool)args["islocal"];
		tween.ignoreTimeScale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		tween.path = args["path"] as IList<Vector3>;
		tweens.Add(tween);
	}

	private static T parse<T>(object value) where T : struct
	{
		return value is string ? (T)Enum.Parse(typeof(T), (string)value, true) : (T)value;
	}

	private float number(string key, float value)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : value;
	}

	/// <summary>
	/// The vector under key (or v), with the axes given as "x", "y", "z" replacing its parts.
	/// </summary>
	private Vector3 vector(string key, Vector3 v)
	{
		if (args.Contains(key))
		{
			v = (Vector3)args[key];
		}
		return new Vector3(number("x", v.x), number("y", v.y), number("z", v.z));
	}

	private static object value(object v)
	{
		return v is Vector2 || v is Vector3 || v is Color ? v : Convert.ToSingle(v);
	}

	void OnDestroy()
	{
		tweens.Remove(this);
	}

	void Update()
	{
		if (paused)
		{
			return;
		}
		elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (elapsed < 0f)
		{
			return;
		}
		if (!begun)
		{
			begun = true;
			begin();
		}
		if (elapsed < time)
		{
			apply(elapsed / time);
			return;
		}
		apply(1f);
		if (loop == LoopType.none)
		{
			Destroy(this);
			send("oncomplete", args["oncompleteparams"]);
			return;
		}
		elapsed -= time;
		if (loop == LoopType.pingPong)
		{
			object end = from;
			from = to;
			to = end;
		}
	}

	/// <summary>
	/// Start values are read when the delay is over, so a delayed tween starts where the object is then.
	/// </summary>
	private void begin()
	{
		Transform t = transform;
		switch (kind)
		{
			case Kind.MoveTo:
			case Kind.MoveBy:
				Vector3 position = local ? t.localPosition : t.position;
				from = position;
				// MoveBy adds the amount straight onto the position along world or parent axes;
				// iTween translates by it in the object's own space by default, so a rotated
				// object moves differently there.
				to = kind == Kind.MoveTo ? vector("position", position) : position + vector("amount", Vector3.zero);
				break;
			case Kind.ScaleTo:
				from = t.localScale;
				to = vector("scale", t.localScale);
				break;
			case Kind.ScaleBy:
				Vector3 amount = vector("amount", Vector3.one);
				from = t.localScale;
				to = new Vector3(t.localScale.x * amount.x, t.localScale.y * amount.y, t.localScale.z * amount.z);
				break;
			case Kind.RotateAdd:
				from = t.localEulerAngles;
				to = t.localEulerAngles + vector("amount", Vector3.zero);
				break;
			case Kind.ShakeRotation:
				from = t.localEulerAngles;
				to = vector("amount", Vector3.zero);
				break;
			default:
				from = value(args["from"]);
				to = value(args["to"]);
				break;
		}
	}

	private void apply(float p)
	{
		float e = evaluate(ease, p);
		Transform t = transform;
		switch (kind)
		{
			case Kind.MoveTo:
			case Kind.MoveBy:
				// With a path this stub moves along straight legs between the points, whereas
				// iTween follows a curve through them.
				Vector3 position = path != null ? along(e) : (Vector3)lerp(from, to, e);
				if (local)
				{
					t.localPosition = position;
				}
				else
				{
					t.position = position;
				}
				break;
			case Kind.ScaleTo:
			case Kind.ScaleBy:
				t.localScale = (Vector3)lerp(from, to, e);
				break;
			case Kind.RotateAdd:
				t.localEulerAngles = (Vector3)lerp(from, to, e);
				break;
			case Kind.ShakeRotation:
				// A random offset within the amount, fading out to the start rotation.
				Vector3 a = (Vector3)to * (1f - p);
				t.localEulerAngles = (Vector3)from + new Vector3(a.x * UnityEngine.Random.Range(-1f, 1f), a.y * UnityEngine.Random.Range(-1f, 1f), a.z * UnityEngine.Random.Range(-1f, 1f));
				break;
			default:
				send("onupdate", lerp(from, to, e));
				return;
		}
		send("onupdate", args["onupdateparams"]);
	}

	/// <summary>
	/// Straight legs from the start through each point of the path, each taking an equal share of the time.
	/// </summary>
	private Vector3 along(float e)
	{
		float f = e * path.Count;
		int leg = Math.Min(Math.Max((int)f, 0), path.Count - 1);
		Vector3 start = leg == 0 ? (Vector3)from : path[leg - 1];
		return start + (path[leg] - start) * (f - leg);
	}

	private void send(string key, object arg)
	{
		if (!args.Contains(key))
		{
			return;
		}
		GameObject target = args.Contains(key + "target") ? (GameObject)args[key + "target"] : gameObject;
		if (arg == null)
		{
			target.SendMessage((string)args[key]);
		}
		else
		{
			target.SendMessage((string)args[key], arg);
		}
	}

	private static object lerp(object a, object b, float e)
	{
		if (a is Vector3)
		{
			return (Vector3)a + ((Vector3)b - (Vector3)a) * e;
		}
		if (a is Vector2)
		{
			return (Vector2)a + ((Vector2)b - (Vector2)a) * e;
		}
		if (a is Color)
		{
			return Color.Lerp((Color)a, (Color)b, e);
		}
		return (float)a + ((float)b - (float)a) * e;
	}

	/// <summary>
	/// Curves come in groups of three (in, out, inOut); out and inOut are built from the group's in curve.
	/// </summary>
	private static float evaluate(EaseType type, float t)
	{
		int i = (int)type;
		if (i < (int)EaseType.linear)
		{
			switch (i % 3)
			{
				case 0:
					return easeIn(i / 3, t);
				case 1:
					return 1f - easeIn(i / 3, 1f - t);
				default:
					return t < 0.5f ? easeIn(i / 3, 2f * t) / 2f : 1f - easeIn(i / 3, 2f - 2f * t) / 2f;
			}
		}
		switch (type)
		{
			case EaseType.linear:
				return t;
			case EaseType.spring:
				// Reaches the end early, overshoots and settles.
				return 1f - Mathf.Cos(t * Mathf.PI * 2.5f) * Mathf.Pow(1f - t, 3f);
			default:
				// punch: swings out towards the end and comes back to the start.
				return Mathf.Sin(t * Mathf.PI * 6f) * (1f - t);
		}
	}

	private static float easeIn(int group, float t)
	{
		if (t == 0f)
		{
			return 0f;
		}
		switch (group)
		{
			case 0:
			case 1:
			case 2:
			case 3:
				return Mathf.Pow(t, group + 2);
			case 4:
				return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case 5:
				return Mathf.Pow(2f, 10f * (t - 1f));
			case 6:
				return 1f - Mathf.Sqrt(1f - t * t);
			case 7:
				return 1f - bounceOut(1f - t);
			case 8:
				return t * t * (2.70158f * t - 1.70158f);
			default:
				return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
		}
	}

	private static float bounceOut(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
