/*
 * Drives a single fish jump. On enable it turns to a random yaw. Its methods start the fish's jump
 * animation and trigger the Battle splash objects with this jump's scales. At the end it hides
 * itself and tells the fish the jump is over.
 */
using UnityEngine;

public class JumpInfo : CachedMonoBehaviour
{
	public Vector3 upScale;
	public Vector3 dnScale;
	public Vector3 spScale;

	public Transform sizemaker;

    void OnEnable()
    {
        // Gives twelve possible headings, from 0 to 330 degrees in 30 degree steps.
        int r = UnityEngine.Random.Range(0, 12);

        cachedGameObject.transform.localRotation = Quaternion.Euler( 0f, (float)(r * 30f), 0f);
    }

	public void SetAnimation()
	{
		SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishAnimator.SetBool("IsJump", true);
	}

	public void OnJumpEnd()
	{
		this.cachedGameObject.SetActive(false);
		SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.JumpEnd();
	}

	public void OnNormalUpEffect()
	{
		SingletonMonoBehaviour<Battle>.Instance.jumpUpNormalTrans.localScale = this.upScale;
		SingletonMonoBehaviour<Battle>.Instance.jumpUpNormalSplash.SetActive(true);
	}

	public void OnNormalDnEffect()
	{
		SingletonMonoBehaviour<Battle>.Instance.jumpDnNormalTrans.localScale = this.dnScale;
		SingletonMonoBehaviour<Battle>.Instance.jumpDnNormalSplash.SetActive(true);
	}

	public void OnBigUpEffect()
	{
		SingletonMonoBehaviour<Battle>.Instance.jumpUpBigTrans.localScale = this.upScale;
		SingletonMonoBehaviour<Battle>.Instance.jumpUpBigSplash.SetActive(true);
	}

	public void OnBigDnEffect()
	{
		SingletonMonoBehaviour<Battle>.Instance.jumpDnBigTrans.localScale = this.dnScale;
		SingletonMonoBehaviour<Battle>.Instance.jumpDnBigSplash.SetActive(true);
	}

	public void OnSpEffect()
	{
		// The special effect reuses the normal down splash, scaled by spScale.
		SingletonMonoBehaviour<Battle>.Instance.jumpDnNormalTrans.localScale = this.spScale;
		SingletonMonoBehaviour<Battle>.Instance.jumpDnNormalSplash.SetActive(true);
	}
}
