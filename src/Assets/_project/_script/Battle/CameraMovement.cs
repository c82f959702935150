/*
 * Drives the battle camera's field of view and position effects. The zoom coroutines are timed
 * with unscaled delta time, so they keep running when Time.timeScale changes. The shake and fever
 * effects move camera transforms and offset the battle UI by the same wave scaled by 60. The
 * isJump and isCrazy flags block tension zoom until they are cleared. InitCameraAxis stops every
 * coroutine and restores the base rig, and FinalJumpEnd calls it before handing off to the result
 * screens.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraMovement : SingletonMonoBehaviour<CameraMovement>
{
	public GameObject rodTimeController;
	public UIPlayTween castingTween;
	public UnityEngine.Transform parentTrans;
	Camera _thisCam;

	public float castingZoomStart = 100f;
	public float castingZoomEnd = 50f;
	public float tensionZoomStart = 70f;
	public float tensionZoomEnd = 50f;
	public float jumpZoomFov = 35f;
	public float hookZoomFov = 45f;
	public float initFov = 70f;

	public Transform camMove;

	public UnityEngine.Animation anim;
	bool isJump = false;
	bool isCrazy = false;
	bool fever = false;

	public float length;
    public float amp;
	public float speed;

	
	private UnityStandardAssets.ImageEffects.BlurOptimized blur;

	float preJumpFov = 0f;

	private Camera thisCam
	{
		get { return _thisCam; }
	}

	protected override void Awake()
	{
		base.Awake();
		_thisCam = GetComponent<Camera>();
		blur = GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
		isJump = false;
		isCrazy = false;

		zoomEasy = iTween.linear;
	}

	public delegate float easyTypeFunc(float from, float to, float value);
	/// <summary>
	/// The easing used by ReleaseZoom persists between calls. HookZoomRelease's easeOutQuart stays
	/// in effect for a later JumpZoomRelease until StartReleaseZoom or Awake sets it again.
	/// </summary>
	easyTypeFunc zoomEasy;

	public void SetTensionZoom(float value)
	{
		if (isJump == true || isCrazy == true)
			return;
		// A value from 0 to 1 moves the field of view from 70 to 50 (the defaults) on a quadratic
		// ease-in and lowers the camera to y -2.
		thisCam.fieldOfView = iTween.easeInQuad(tensionZoomStart, tensionZoomEnd, value);
		thisCam.transform.localPosition = new Vector3(0, iTween.easeInQuad(0, -2f, value), 0);
    }

	/// <summary>
	/// Every ReleaseZoom runs this callback when it finishes, including the zooms started by
	/// JumpZoomRelease and HookZoomRelease, until StartReleaseZoom replaces it.
	/// </summary>
	System.Action onZoomEnd;

    public void StartReleaseZoom(float sec, System.Action zoomEnd = null)
    {
		float t = sec;
        StartReleaseZoom(t, iTween.linear, zoomEnd);
    }

    public void StartReleaseZoom(float sec, easyTypeFunc ease, System.Action zoomEnd = null)
    {
		zoomEasy = ease;
		onZoomEnd = zoomEnd;
		StartCoroutine(ReleaseZoom(sec));
    }

	IEnumerator ReleaseZoom(float sec, float to = 60f)
	{
		float dtime = sec;

		float currentZ = thisCam.fieldOfView;

		while (true)
		{
			// t runs from 0 when dtime equals sec up to 1 when dtime reaches 0. InverseLerp
			// clamps, so the final pass after dtime drops below 0 lands exactly on the target.
			float t = Mathf.InverseLerp(sec, 0, dtime);
			thisCam.fieldOfView = zoomEasy(currentZ, to, t);
			if (dtime < 0f)
				break;
			dtime -= Time.unscaledDeltaTime;
			yield return null;
		}

		if (onZoomEnd != null)
			onZoomEnd();
	}

	public void StartCasting()
    {
    }

    public void InitCameraAxis()
	{
		// Stops the zoom, shake and fever coroutines, which would otherwise keep writing camera
		// and UI positions after the reset.
		StopAllCoroutines();
		if (BattleUI.Instance != null)
			BattleUI.Instance.cachedTransform.localPosition = Vector3.zero;
		thisCam.fieldOfView = initFov;
		// Base rig pose: raised 4.5, pulled back 9 and pitched 10 degrees downward.
		parentTrans.localPosition = new Vector3(0, 4.5f, -9);
		parentTrans.localRotation = Quaternion.Euler(10f, 0, 0);
		cachedTransform.localPosition = Vector3.zero;
		cachedTransform.localRotation = Quaternion.identity;
		cachedTransform.parent.localRotation = Quaternion.identity;
		cachedTransform.parent.localPosition = Vector3.zero;
	}

	public void StartFinalJump()
	{
		thisCam.transform.localPosition = Vector3.zero;
		anim.Play("Catch_4");
	}

	public void FinalJumpEnd()
	{
		InitCameraAxis();
		cachedGameObject.SetActive(true);
		SetBlurEffect(true);
		Time.timeScale = 1;
		anim.Stop();
		cachedTransform.localRotation = Quaternion.identity;
		// The state becomes RESULT before the result screens are built.
		Battle.Instance.battleState = Battle.BattleState.RESULT;
		FishingResult.Instance.SetResult();

        SingletonMonoBehaviour<FishLineRenderer>.Instance.SetResult();
        BattleUI.Instance.OnWaitResult();
	}

	public void StartJump(float time)
	{
		if(Battle.Instance.battleState == Battle.BattleState.BATTLE)
        {
			isJump = true;
			preJumpFov = thisCam.fieldOfView;
			// isJump is set even when no zoom is needed, so tension zoom stays blocked until
			// EndJump.
			if(preJumpFov <= jumpZoomFov)
            {
				return;
            }

			StartCoroutine(Zoom(preJumpFov, jumpZoomFov, time));
        }
	}

	IEnumerator Zoom(float from, float to, float time)
    {
		float dtime = 0f;
		// The from argument is replaced by the current field of view, so the zoom starts wherever
		// the camera is.
		from = thisCam.fieldOfView;

		while(true)
        {
			thisCam.fieldOfView = Mathf.Lerp(from, to, dtime / time);
			dtime += Time.unscaledDeltaTime;
			if (dtime > time)
				break;
			yield return null;
        }
    }

	public void JumpZoomRelease()
    {
		// Returns to the field of view saved by StartJump over 0.1 s, using whatever zoomEasy is
		// current.
		StartCoroutine(ReleaseZoom(0.1f, preJumpFov));
    }

	public void EndJump(float time)
    {
		isJump = false;
		StartShake();
    }

	public void StartHookZoom(float time, bool highZoom)
    {
		if(Battle.Instance.battleState == Battle.BattleState.CATCH)
        {
			if (highZoom)
				StartCoroutine(Zoom(castingZoomEnd, jumpZoomFov, time));
			else
				StartCoroutine(Zoom(castingZoomEnd, hookZoomFov, time));
		}
	}

	public void HookZoomRelease()
    {
		zoomEasy = iTween.easeOutQuart;
		StartCoroutine(ReleaseZoom(0.1f, tensionZoomStart));
    }

	public void StartShake()
	{
		// The coroutine is started by name so this StopCoroutine can cancel a running shake.
		// camMove is reset first so the new shake oscillates around zero.
		StopCoroutine("Shaker");
		camMove.localPosition = Vector3.zero;
        StartCoroutine("Shaker");
	}

	IEnumerator Shaker()
	{
		Vector3 orin = camMove.localPosition;
        float tmpAmp = amp;
		float dt = 0;
		float degree = 0;
		while(true)
        {
			// dt advances by speed per unscaled second, and SmoothStep reaches 0 at dt 1. A shake
			// therefore lasts 1/speed seconds (speed 2 gives 0.5 s) and makes length full
			// oscillations. speed must be positive for the loop to end.
			tmpAmp = Mathf.SmoothStep(amp, 0, dt);

			float v = tmpAmp * Mathf.Sin(length * degree * Mathf.Deg2Rad);
			camMove.localPosition = new Vector3( orin.x + v, orin.y, orin.z);
			BattleUI.Instance.cachedTransform.localPosition = new Vector3(v * 60f, 0, 0);
            dt += Time.unscaledDeltaTime * speed;
            degree = 360f * dt;
            if (tmpAmp == 0)
                break;

            yield return null;
        }
		BattleUI.Instance.cachedTransform.localPosition = Vector3.zero;
	}

	public void StartFever()
	{
		if (Battle.Instance.battleState == Battle.BattleState.BATTLE)
		{
			fever = true;
			StartCoroutine(OnFever());
		}
	}

	public void StopFever()
	{
		fever = false;
	}

	IEnumerator OnFever()
	{
		Vector3 orin = cachedTransform.localPosition;
		float dt = 0;
		float degree = 0;

		while (true)
		{

			// degree grows by 360 per unscaled second, so the sway is a 10 Hz wave of 0.1 units,
			// and the UI moves up to 6 units.
			float v = Mathf.Sin(10f * degree * Mathf.Deg2Rad) * 0.1f;

			cachedTransform.localPosition = new Vector3(orin.x + v, orin.y, orin.z);
			BattleUI.Instance.cachedTransform.localPosition = new Vector3(v * 60f,0,0);
			dt += Time.unscaledDeltaTime;
			degree = 360f * dt;

			if (fever == false)
				break;

			yield return null;
		}

		// Restores the position recorded at the start once StopFever clears the flag.
		cachedTransform.localPosition = orin;
		BattleUI.Instance.cachedTransform.localPosition = Vector3.zero;
	}

	public void StartCrazy()
    {
		if (Battle.Instance.battleState == Battle.BattleState.BATTLE)
		{
			isCrazy = true;
			StartShake();
		}
    }

	public void StopCrazy()
	{
		isCrazy = false;
	}

	public void SetBlurEffect(bool bBlur)
	{
		blur.enabled = bBlur;
	}

	public void SetCastingZoom(float value)
	{
		// A value from 0 to 1 zooms from 100 to 50 (the defaults), fast at first and slowing
		// toward the end.
		thisCam.fieldOfView = iTween.easeOutQuart(castingZoomStart, castingZoomEnd, value);
	}
}
