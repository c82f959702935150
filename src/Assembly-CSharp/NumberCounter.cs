/*
 * Animates a label's number from one value to another over a set time, after an optional delay,
 * tinting the label while it runs. StartCount stores the parameters and either starts the Counter
 * coroutine at once or, if the object is inactive, keeps them for OnEnable to start later. Counter
 * shapes progress with the chosen ease type and restores the colour captured in Awake once it
 * finishes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// counter number component
/// </summary>
[RequireComponent(typeof(FixedUILabel))]
public class NumberCounter : CachedMonoBehaviour
{
	public iTween.EaseType easeType;	
	FixedUILabel mLb;
	public FixedUILabel label
	{
		get
		{
			if(mLb == null)
			{
				mLb = GetComponent<FixedUILabel>();
			}
			return mLb;
		}
	}

	/// <summary>
	/// Colour the label has at Awake; Counter puts it back when the count ends.
	/// </summary>
	Color startColor;

	void Awake()
	{
		mLb = GetComponent<FixedUILabel>();
		startColor = mLb.uiLabel.color;
	}

	bool reserved;
	float from, to, time, delay;
	Color expressColor;
	/// <summary>
	/// Runs a count that StartCount queued while the object was inactive, since a coroutine cannot
	/// be started on an inactive object.
	/// </summary>
	void OnEnable()
	{
		if(reserved == true)
		{
			reserved = false;
			StartCoroutine(Counter(from, to, time, delay, expressColor));
		}
	}

	/// <summary>
	/// A null tocolor tints the label white during the count; any running count is stopped first so
	/// two coroutines never write the same label.
	/// </summary>
	public void StartCount(float from, float to, float time, float delay, Color? tocolor = null)
	{
		this.from = from;
		this.to = to;
		this.time = time;
		this.delay = delay;
		expressColor = tocolor == null ? Color.white : tocolor.Value;
		if(cachedGameObject.activeSelf == true && cachedGameObject.activeInHierarchy == true)
		{
			StopAllCoroutines();
			StartCoroutine(Counter(from, to, time, delay, expressColor));
		}
		else
		{
			reserved = true;
		}
	}

	float easeInQuad(float start, float end, float value)
	{
		end -= start;
		return end * value * value + start;
	}

	/// <summary>
	/// Quadratic ease that slows near the end: with start 0, end 1 and value 0.5 it gives
	/// -1*0.5*(0.5-2) = 0.75, where easeInQuad gives 0.25.
	/// </summary>
	float easeOutQuad(float start, float end, float value)
	{
		end -= start;
		return -end * value * (value - 2) + start;
	}

	/// <summary>
	/// Uses mLb as set in Awake, and ends by writing exactly the target value and the start colour,
	/// whatever the last eased frame showed.
	/// </summary>
	IEnumerator Counter(float from, float to, float time, float delay, Color color)
	{
		mLb.text = from;
		if(delay > 0.0f){ yield return new WaitForSeconds(delay); }
		float dtime = 0.0f;
		mLb.uiLabel.color = color;
		do
		{
			float v = 0.0f;
			switch(easeType)
			{
			case iTween.EaseType.easeInQuad:
				v = easeInQuad(0.0f, 1.0f, dtime/time);
				break;
			case iTween.EaseType.easeOutQuad:
				v = easeOutQuad(0.0f, 1.0f, dtime/time);
				break;
			default:
				v = dtime/time;
				break;
			}
			mLb.text = Mathf.Lerp(from, to, v);
			dtime += Time.deltaTime;
			yield return null;
		}
		while(dtime <  time);
		mLb.uiLabel.color = startColor;
		mLb.text = to;
	}
}
