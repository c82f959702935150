// Replaces iTween (tweening plugin): the easing curves callers use and MoveTo moving a transform over time on the frame loop.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeOutQuart,
		easeInOutQuart,
	}

	public static float linear(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value);
	}

	public static float easeInQuad(float start, float end, float value)
	{
		end -= start;
		return end * value * value + start;
	}

	public static float easeOutQuad(float start, float end, float value)
	{
		end -= start;
		return -end * value * (value - 2) + start;
	}

	public static float easeOutQuart(float start, float end, float value)
	{
		value--;
		end -= start;
		return -end * (value * value * value * value - 1) + start;
	}

	public static float easeInOutQuart(float start, float end, float value)
	{
		value *= 2;
		end -= start;
		if (value < 1)
			return end * 0.5f * value * value * value * value + start;
		value -= 2;
		return -end * 0.5f * (value * value * value * value - 2) + start;
	}

	static float Ease(EaseType type, float start, float end, float value)
	{
		switch (type)
		{
		case EaseType.easeInQuad: return easeInQuad(start, end, value);
		case EaseType.easeOutQuad: return easeOutQuad(start, end, value);
		case EaseType.easeOutQuart: return easeOutQuart(start, end, value);
		case EaseType.easeInOutQuart: return easeInOutQuart(start, end, value);
		default: return linear(start, end, value);
		}
	}

	// Keys read: "position" (Vector3, world), "time" (seconds), "easetype" (EaseType name), "oncomplete" (method name), "oncompletetarget" (GameObject, default target).
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = (Vector3)args["position"];
		tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		string ease = args["easetype"] as string;
		tween.ease = ease != null ? (EaseType)Enum.Parse(typeof(EaseType), ease, true) : EaseType.linear;
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
	}

	Vector3 from, to;
	float duration, elapsed;
	EaseType ease;
	string onComplete;
	GameObject onCompleteTarget;

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		transform.position = new Vector3(Ease(ease, from.x, to.x, t), Ease(ease, from.y, to.y, t), Ease(ease, from.z, to.z, t));
		if (t < 1f)
			return;
		Destroy(this);
		if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
			onCompleteTarget.SendMessage(onComplete);
	}
}
