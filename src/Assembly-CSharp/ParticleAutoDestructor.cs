using System.Collections;
using UnityEngine;

/// Effect that calls back and destroys itself when done: after lifeTime, or on the OnEnd message (iTween's oncomplete).
public class ParticleAutoDestructor : MonoBehaviour
{
	public float lifeTime = 1.0f;

	System.Action onEnd;

	public void Init(System.Action onEnd, bool waitOnEnd)
	{
		this.onEnd = onEnd;
		if (!waitOnEnd) StartCoroutine(DestroyLater());
	}

	IEnumerator DestroyLater()
	{
		yield return new WaitForSeconds(lifeTime);
		OnEnd();
	}

	public void OnEnd()
	{
		System.Action end = onEnd;
		onEnd = null;
		Destroy(gameObject);
		if (end != null) end();
	}
}
