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

	// Keys read: "position" (Vector3, world), "time" (seconds), "easetype" ("easeInOutQuart", its one caller's; else linear), "oncomplete" (method name), "oncompletetarget" (GameObject, default target).
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = (Vector3)args["position"];
		tween.duration = Convert.ToSingle(args["time"]);
		tween.inOutQuart = "easeInOutQuart".Equals(args["easetype"]);
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteTarget = (args["oncompletetarget"] as GameObject) ?? target;
	}

	Vector3 from, to;
	float duration, elapsed;
	bool inOutQuart;
	string onComplete;
	GameObject onCompleteTarget;

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		transform.position = Vector3.Lerp(from, to, inOutQuart ? easeInOutQuart(0f, 1f, t) : t);
		if (t < 1f)
			return;
		Destroy(this);
		if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
			onCompleteTarget.SendMessage(onComplete);
	}
}
