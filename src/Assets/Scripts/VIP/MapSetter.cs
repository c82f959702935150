/*
 * Plays ambient sound for each stage. Awake parents the camera rig under the fishing spot. If
 * effects are enabled and nothing is playing yet, PlayEnv stops the background music, finds the
 * SpotEnv matching the current stage, loops clips marked isLoop on the AudioSource and repeats the
 * others as one-shots. StopAllEnv stops all of it and lets PlayEnv run again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class MapSetter : MonoBehaviour {
	[Serializable]
	public struct SpotEnv
	{
		public uint spotID;
		public EnvEffect[] envs;

		public int Count
		{
			get {
				if(envs == null)
					return 0;
				return envs.Length;
			}
		}

		public EnvEffect this[int idx] {
			get {
				return envs[idx];
			}
		}
	}

	[Serializable]
	public struct EnvEffect {
		public bool isLoop;
		public float startDelay;
		public float loopDelay;
		public AudioClip clip;
	}

	public List<SpotEnv> envs;
	public Transform fishingSpot;
	AudioSource audioSource;
    bool playEnv;
	void Awake(){
		audioSource = GetComponent<AudioSource>();
        if(fishingSpot != null)
        {
            SingletonMonoBehaviour<CameraMovement>.Instance.parentTrans.parent = fishingSpot;
        }

	}

	public void PlayEnv() {
        SingletonMonoBehaviour<SoundManager>.Instance.StopBg();

		if (!ConfigUI.Effect)
			return;

        if (playEnv)
            return;

        playEnv = true;

		// With no match, Find returns a default SpotEnv whose null envs gives Count 0. Nothing
		// plays, but playEnv stays true.
		SpotEnv se = envs.Find(t => t.spotID == Singleton<StageManager>.Instance.currentStageNumber);


        for (int i = 0; i < se.Count; ++i)
		{
			var env = se[i];
			if (env.isLoop) {
				audioSource.loop = true;
				if (audioSource.clip != se[i].clip) {
					audioSource.clip = se[i].clip;
					audioSource.Play();
				}
			}
			else {
				StartCoroutine(PlayEnv(se[i]));
			}
		}
	}

	IEnumerator PlayEnv(EnvEffect effect) {
		// Waits startDelay once, then repeats until stopped, waiting clip length plus loopDelay
		// between starts. For example, a 2 s clip with a 1 s loopDelay restarts every 3 s.
		yield return new WaitForSeconds(effect.startDelay);
		
		while (true) {
			audioSource.PlayOneShot(effect.clip);
			yield return new WaitForSeconds(effect.clip.length + effect.loopDelay);
		}
	}

	public void StopAllEnv() {
        playEnv = false;
		audioSource.clip = null;
		audioSource.Stop();
		StopAllCoroutines();
	}
}
