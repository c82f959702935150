/*
 * Fades the attached UISprite from transparent to opaque in a coroutine, then calls an optional
 * callback. Enabling the object starts a three-second fade with an empty callback.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UISprite))]
public class Fader : MonoBehaviour
{
    public delegate void OnFadeFinished();

    UISprite fadeObject;
    OnFadeFinished onFadeInFinished;

    void Awake()
    {
        fadeObject = GetComponent<UISprite>();
    }

    void OnEnable()
    {
        StartFadeIn(3.0f, () => { });
    }

    public void StartFadeIn(float time, OnFadeFinished finished = null)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        onFadeInFinished = finished;
        StartCoroutine(FadeIn(time));
    }

    IEnumerator FadeIn(float time)
    {
        fadeObject.alpha = 0f;

        while (fadeObject.alpha != 1f)
        {
            // MoveTowards stops exactly on 1, so the != test ends the loop. Each step is
            // 1/(time*60), so full alpha takes time*60 frames: time 3 takes 180 frames.
            fadeObject.alpha = Mathf.MoveTowards(fadeObject.alpha, 1f, 1.0f / (time * 60.0f));
            yield return null;
        }

        if (onFadeInFinished != null)
        {
            onFadeInFinished();
        }
    }
}
