// Working replacement for iTween (global iTween component), written from the game's callers: each tween is an iTween component on its target that animates in Update and sends its callbacks by name.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each static call adds a new iTween component to the target through Launch. Launch stores the
/// argument table, the time (1 s if absent), the delay and the ease (easeOutExpo if absent);
/// nothing moves until that component's Update runs. Update counts down the delay, then Begin reads
/// the start values and ends older running tweens of the same kind, except for ValueTo. Apply then
/// sets the eased value every frame, and Finish sends oncomplete and destroys the component. Stop
/// marks and destroys every tween on the object.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeOutExpo,
		linear,
		easeOutElastic
	}

	private enum Kind
	{
		MoveTo,
		MoveBy,
		ScaleTo,
		ScaleBy,
		RotateTo,
		PunchScale,
		PunchRotation,
		ShakePosition,
		ShakeScale,
		FadeTo,
		ValueTo
	}

	// Shakes draw from their own generator so they do not disturb the game's random sequence.
	private static readonly System.Random shakeRandom = new System.Random(7);

	private Kind kind;
	private Hashtable args;
	private float time;
	private float delay;
	private float elapsed;
	private EaseType easeType;
	private bool started;
	private bool stopped;
	private Vector3 startVector;
	private Vector3 endVector;
	private Quaternion startRotation;
	private float fromValue;
	private float toValue;
	private Renderer[] renderers;
	private float[] startAlphas;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		// A last argument without a partner is dropped here with no message, unlike iTween, whose
		// Hash logs an error and returns null when the argument count is odd.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	// iTween warms itself up here; this replacement has nothing to warm up.
	public static void Init(GameObject target)
	{
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.MoveTo, args);
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, Kind.MoveBy, args);
	}

	public static void MoveAdd(GameObject target, Hashtable args)
	{
		Launch(target, Kind.MoveBy, args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ScaleTo, args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, Kind.ScaleTo, Hash("scale", scale, "time", time));
	}

	public static void ScaleBy(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ScaleBy, args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		Launch(target, Kind.RotateTo, Hash("rotation", rotation, "time", time));
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, Kind.PunchScale, args);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.PunchScale, Hash("amount", amount, "time", time));
	}

	public static void PunchRotation(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.PunchRotation, Hash("amount", amount, "time", time));
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.ShakePosition, Hash("amount", amount, "time", time));
	}

	public static void ShakeScale(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ShakeScale, args);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.FadeTo, args);
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		Launch(target, Kind.FadeTo, Hash("alpha", alpha, "time", time));
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ValueTo, args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.stopped = true;
			Destroy(tween);
		}
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = ReadFloat(args, "time", 1f);
		tween.delay = ReadFloat(args, "delay", 0f);
		tween.easeType = EaseType.easeOutExpo;
		if (args.Contains("easetype"))
		{
			object ease = args["easetype"];
			tween.easeType = ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
		}
	}

	private static float ReadFloat(Hashtable args, string key, float fallback)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	private static Vector3 ReadVector(Hashtable args, string key)
	{
		return args.Contains(key) ? (Vector3)args[key] : Vector3.zero;
	}

	private void Update()
	{
		if (stopped)
		{
			return;
		}
		if (!started)
		{
			if (delay > 0f)
			{
				delay -= Time.deltaTime;
				if (delay > 0f)
				{
					return;
				}
			}
			Begin();
		}
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(t);
		if (t >= 1f)
		{
			Finish();
		}
	}

	// Reads the start values once the delay is over and ends an older tween of the same kind on this object, as iTween does.
	private void Begin()
	{
		started = true;
		if (kind != Kind.ValueTo)
		{
			foreach (iTween other in GetComponents<iTween>())
			{
				if (other != this && other.started && !other.stopped && other.kind == kind)
				{
					other.stopped = true;
					Destroy(other);
				}
			}
		}
		Transform tr = transform;
		switch (kind)
		{
			case Kind.MoveTo:
				startVector = tr.position;
				endVector = ReadVector(args, "position");
				break;
			case Kind.MoveBy:
				startVector = tr.position;
				endVector = startVector + tr.rotation * ReadVector(args, "amount");
				break;
			case Kind.ScaleTo:
				startVector = tr.localScale;
				endVector = ReadVector(args, "scale");
				break;
			case Kind.ScaleBy:
				startVector = tr.localScale;
				Vector3 amount = ReadVector(args, "amount");
				endVector = new Vector3(startVector.x * amount.x, startVector.y * amount.y, startVector.z * amount.z);
				break;
			case Kind.RotateTo:
				startVector = tr.eulerAngles;
				endVector = ReadVector(args, "rotation");
				break;
			case Kind.PunchScale:
			case Kind.ShakeScale:
				startVector = tr.localScale;
				endVector = ReadVector(args, "amount");
				break;
			case Kind.PunchRotation:
				startRotation = tr.localRotation;
				endVector = ReadVector(args, "amount");
				break;
			case Kind.ShakePosition:
				startVector = tr.position;
				endVector = ReadVector(args, "amount");
				break;
			case Kind.FadeTo:
				renderers = GetComponentsInChildren<Renderer>();
				startAlphas = new float[renderers.Length];
				for (int i = 0; i < renderers.Length; i++)
				{
					startAlphas[i] = renderers[i].material.color.a;
				}
				toValue = ReadFloat(args, "alpha", 0f);
				break;
			case Kind.ValueTo:
				fromValue = ReadFloat(args, "from", 0f);
				toValue = ReadFloat(args, "to", 0f);
				break;
		}
	}

	private void Apply(float t)
	{
		float e = Ease(easeType, t);
		Transform tr = transform;
		switch (kind)
		{
			case Kind.MoveTo:
			case Kind.MoveBy:
				tr.position = startVector + (endVector - startVector) * e;
				break;
			case Kind.ScaleTo:
			case Kind.ScaleBy:
				tr.localScale = startVector + (endVector - startVector) * e;
				break;
			case Kind.RotateTo:
				tr.eulerAngles = new Vector3(Mathf.LerpAngle(startVector.x, endVector.x, e), Mathf.LerpAngle(startVector.y, endVector.y, e), Mathf.LerpAngle(startVector.z, endVector.z, e));
				break;
			case Kind.PunchScale:
				tr.localScale = startVector + endVector * Punch(t);
				break;
			case Kind.PunchRotation:
				tr.localRotation = startRotation * Quaternion.Euler(endVector * Punch(t));
				break;
			case Kind.ShakePosition:
				tr.position = startVector + Shake(endVector, t);
				break;
			case Kind.ShakeScale:
				tr.localScale = startVector + Shake(endVector, t);
				break;
			case Kind.FadeTo:
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i] != null)
					{
						Color color = renderers[i].material.color;
						color.a = startAlphas[i] + (toValue - startAlphas[i]) * e;
						renderers[i].material.color = color;
					}
				}
				break;
			case Kind.ValueTo:
				Callback("onupdate", "onupdatetarget", fromValue + (toValue - fromValue) * e);
				break;
		}
	}

	private void Finish()
	{
		stopped = true;
		Callback("oncomplete", "oncompletetarget", null);
		Destroy(this);
	}

	// Sends the method named under nameKey to the object under targetKey (default: this tween's object).
	private void Callback(string nameKey, string targetKey, object value)
	{
		if (!args.Contains(nameKey))
		{
			return;
		}
		GameObject receiver = args.Contains(targetKey) ? (GameObject)args[targetKey] : gameObject;
		if (receiver == null)
		{
			return;
		}
		string method = (string)args[nameKey];
		if (value != null)
		{
			receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}

	// A decaying swing that starts and ends at zero, peaking near the start.
	private static float Punch(float t)
	{
		if (t >= 1f)
		{
			return 0f;
		}
		return Mathf.Sin(t * Mathf.PI * 6f) * (1f - t);
	}

	// A random offset within +-amount that shrinks to nothing by the end.
	private static Vector3 Shake(Vector3 amount, float t)
	{
		float size = 1f - t;
		return new Vector3(Spread(amount.x) * size, Spread(amount.y) * size, Spread(amount.z) * size);
	}

	private static float Spread(float amount)
	{
		return (float)(shakeRandom.NextDouble() * 2.0 - 1.0) * amount;
	}

	private static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return t * (2f - t);
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f)
				{
					return t <= 0f ? 0f : 1f;
				}
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * (2f * Mathf.PI) / 0.3f) + 1f;
			default:
				return t;
		}
	}
}
