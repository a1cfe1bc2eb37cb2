// Stand-in for the iTween plug-in: each tween is an iTween component added to the tweened
// GameObject. In the engine's frame loop (Update) it waits its delay, then brings the position,
// scale, rotation or renderer alpha to the target over its time with its ease, and at the end
// sends `oncomplete` (SendMessage by name) to `oncompletetarget` (default the tweened object) with
// `oncompleteparams`. A time of 0 finishes on the next frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	// The eases the game names, plus easeOutExpo, iTween's default.
	public enum EaseType { linear, easeInSine, easeOutSine, easeOutExpo }

	enum Kind { Move, MoveAdd, Scale, Rotate, Fade }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed, lastEased;
	EaseType ease;
	bool isLocal, started, stopped;
	Vector3 from, to;
	Quaternion rotFrom, rotTo;
	Renderer[] renderers;
	float[] alphaFrom;
	float alphaTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	/// <summary>Puts the object at the given position now and tweens it back to where it was.</summary>
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		bool local = Bool(args, "islocal");
		Vector3 here = local ? target.transform.localPosition : target.transform.position;
		Vector3 start = Resolve(args, "position", here);
		if (local) target.transform.localPosition = start; else target.transform.position = start;
		Hashtable back = new Hashtable(args);
		back.Remove("x"); back.Remove("y"); back.Remove("z");
		back["position"] = here;
		Launch(target, Kind.Move, back);
	}

	/// <summary>Moves by `amount` (or x/y/z) along the object's own axes.</summary>
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, Kind.MoveAdd, args); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		Launch(target, Kind.Rotate, Hash("rotation", rotation, "time", time));
	}

	/// <summary>Tweens the colour alpha of the materials of the object's renderers and its children's.</summary>
	public static void FadeTo(GameObject target, float alpha, float time)
	{
		Launch(target, Kind.Fade, Hash("alpha", alpha, "time", time));
	}

	/// <summary>Stops every tween on the object where it is; no oncomplete is sent.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.stopped = true;
			Destroy(tween);
		}
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.isLocal = Bool(args, "islocal");
		object ease = args["easetype"];
		tween.ease = ease == null ? EaseType.easeOutExpo
			: ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
	}

	void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!started) { started = true; Begin(); }
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Apply(t >= 1f ? 1f : Ease(t));
		if (t >= 1f) Complete();
	}

	// The start values are taken when the delay is over, as the object is then.
	void Begin()
	{
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				from = isLocal ? tr.localPosition : tr.position;
				to = Resolve(args, "position", from);
				break;
			case Kind.MoveAdd:
				to = tr.rotation * Resolve(args, "amount", Vector3.zero);
				break;
			case Kind.Scale:
				from = tr.localScale;
				to = Resolve(args, "scale", from);
				break;
			case Kind.Rotate:
				rotFrom = isLocal ? tr.localRotation : tr.rotation;
				rotTo = Quaternion.Euler(Resolve(args, "rotation", isLocal ? tr.localEulerAngles : tr.eulerAngles));
				break;
			case Kind.Fade:
				renderers = GetComponentsInChildren<Renderer>();
				alphaFrom = new float[renderers.Length];
				for (int i = 0; i < renderers.Length; i++) alphaFrom[i] = renderers[i].material.color.a;
				alphaTo = Convert.ToSingle(args["alpha"]);
				break;
		}
	}

	void Apply(float e)
	{
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				Vector3 p = from + (to - from) * e;
				if (isLocal) tr.localPosition = p; else tr.position = p;
				break;
			case Kind.MoveAdd:
				// Moves by the step since the last frame, so moves that overlap add up.
				tr.position = tr.position + to * (e - lastEased);
				break;
			case Kind.Scale:
				tr.localScale = from + (to - from) * e;
				break;
			case Kind.Rotate:
				Quaternion q = Quaternion.Slerp(rotFrom, rotTo, e);
				if (isLocal) tr.localRotation = q; else tr.rotation = q;
				break;
			case Kind.Fade:
				for (int i = 0; i < renderers.Length; i++)
				{
					if (renderers[i] == null) continue;
					Color c = renderers[i].material.color;
					c.a = alphaFrom[i] + (alphaTo - alphaFrom[i]) * e;
					renderers[i].material.color = c;
				}
				break;
		}
		lastEased = e;
	}

	void Complete()
	{
		stopped = true;
		Destroy(this);
		string method = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = args["oncompletetarget"] as GameObject;
		if (receiver == null) receiver = gameObject;
		receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case EaseType.linear: return t;
			case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
			case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
			default: return 1f - (float)Math.Pow(2, -10 * t);
		}
	}

	// The Vector3 under `key` if given, else `current`, with any of x, y, z given replacing that axis.
	static Vector3 Resolve(Hashtable args, string key, Vector3 current)
	{
		Vector3 v = args[key] is Vector3 given ? given : current;
		if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
		return v;
	}

	static bool Bool(Hashtable args, string key)
	{
		return args[key] != null && Convert.ToBoolean(args[key]);
	}
}
