/*
 * Base class for NGUI list rows. Subclasses fill the row themselves and override RefreshItem. A
 * click plays the positive sound and then fires the onClick event set in the inspector. PlayTween
 * replays the optional fade-in from its start after a delay.
 */
using UnityEngine;

public class ListItem : CachedMonoBehaviour
{
	public static readonly string[] gradeSprites = { "ico_gr3_c", "ico_gr2_b", "ico_gr1_a", "ico_gr0_s" };

	public UnityEngine.Events.UnityEvent onClick;
	public TweenAlpha appearTween;

	#region Field, Property
	public int Layer
	{
		set
		{
			// NGUITools.SetLayer applies the layer to this object and to all of its children.
			NGUITools.SetLayer(cachedGameObject, value);
		}
	}

	public string Name
	{
		set
		{
			cachedGameObject.name = value;
		}
	}

	public SortID sortid
	{
		get;
		protected set;
	}

	public long idx
	{
		get;
		protected set;
	}
	#endregion

	public virtual void RefreshItem()
	{
	}

	protected virtual void OnClick()
	{
		PopupManager.Instance.PlayPositive();
		onClick.Invoke();
	}

	public void PlayTween(float delay)
	{
		if (appearTween == null)
		{
			return;
		}

		appearTween.delay = delay;
		// Resetting first makes the fade restart from its first frame, even if it has already
		// played.
		TweenReset();
		appearTween.PlayForward();
	}

	public void TweenReset()
	{
		appearTween.ResetToBeginning();
	}
}
