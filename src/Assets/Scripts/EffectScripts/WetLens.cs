/*
 * Plays a wet-lens effect. StartWet activates the object, and OnEnable then runs two coroutines on
 * the same material. One steps through the spray normal and cutout textures. The other holds
 * refraction and transparency for wetTime, fades them to zero over dryingTime and then deactivates
 * the object. The shared endWet flag is true while idle, so StartWet is ignored while an effect
 * runs, and StopWet ends it on the next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WetLens : MonoBehaviour {
	[Space(5f)]
	public Texture2D[] sprayFrames;
	public Texture2D[] sprayFramesCutout;
	[Header("Set how long the lens stays wet after diving up.")]
	public float wetTime = 1.0f;
	[Space(5f)]
	[Header("Set how long the lens needs to dry.")]
	public float dryingTime = 1.5f;
	public float rundownSpeed = 72f;

    public bool ignoreTimeScale;

	private Material airLensMaterial;
	private bool endWet;

	void Awake(){
		Renderer ren = GetComponentInChildren<Renderer> ();
		ren.sortingOrder = 1;

		airLensMaterial = GetComponentInChildren<Renderer> ().material;
		// Starts hidden, and endWet is true so the first StartWet call passes its check.
		gameObject.SetActive(false);
		endWet = true;
	}

	void OnEnable(){
		StartCoroutine (NextFrame ());
		StartCoroutine (WetLensEffect());
  	}
	[ContextMenu("Test")]
	public void StartWet(){
        if (!endWet)
        {
            return;
        }
        
        gameObject.SetActive(true);
    }

	public void StopWet(){
		endWet = true;
	}

	IEnumerator WetLensEffect(){

		float t = 0;
		endWet = false;

		while (true) {
			if (endWet)
				break;

            t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

            if (t <= wetTime) {
				airLensMaterial.SetFloat ("_Refraction", 0.5f);
				airLensMaterial.SetFloat ("_Transparency", 0.01f);
			} else {
				// Example with wetTime 1 and dryingTime 1.5: at t = 1.75 the fraction is 0.5,
				// giving refraction 0.25 and transparency 0.005.
				float refrac = Mathf.Lerp (0.5f, 0f, (t - wetTime) / dryingTime);
				airLensMaterial.SetFloat ("_Refraction", refrac);
				airLensMaterial.SetFloat ("_Transparency", Mathf.Lerp (0.01f, 0f, (t - wetTime) / dryingTime));

				if (refrac <= 0f) {
					endWet = true;
				}
			}

			yield return null;
		}

		gameObject.SetActive (false);
	}
		
	IEnumerator NextFrame(){
		int sprayFrameIndex = 0;
		while (true) {
			if (sprayFrameIndex >= sprayFrames.Length - 1) {
				sprayFrameIndex = 0;
				break;
			}

			airLensMaterial.SetTexture ("_CutoutReferenceTexture", sprayFramesCutout [sprayFrameIndex]);
			airLensMaterial.SetTexture ("_Normal", sprayFrames [sprayFrameIndex]);
			sprayFrameIndex++;

			// rundownSpeed is in frames per second, so 72 shows a new texture about every 0.014
			// seconds.
			yield return new WaitForSeconds (1.0f / rundownSpeed);
		}
	}
}
