/*
 * Lists ended bosses from BossUI.endBossList as BossListItem children of a grid and animates them
 * in. Awake builds the list once, OnEnable replays the entry animation when the list is non-empty,
 * and OnDisable resets the item tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CatchBoss : MonoBehaviour {
	public UIGrid endGrid;
	public UIScrollView endSv;
	public GameObject endEmpty;
	
	private List<BossListItem> endListItem = new List<BossListItem>();
	private int delayFrame;
	private TweenPosition gridTween;
	void Awake()
	{
		gridTween = endGrid.GetComponent<TweenPosition>();
		RefreshEndList();
	}
	void OnEnable()
	{
		if(BossUI.endBossList.Count != 0)
		{
			SetTween();
		}
	}
	public void SetTween()
	{
		for (int i = 0; i < endListItem.Count; i++)
		{
			endListItem[i].TweenReset();
		}
		endGrid.repositionNow = true;
		endSv.ResetPosition();
		// Waits two frames so the grid reposition and scroll reset take effect before the tweens
		// start.
		delayFrame = Time.frameCount + 2;
		StartCoroutine(PlayTween());
	}
	
	IEnumerator PlayTween()
	{
		while(delayFrame != Time.frameCount)
		{
			yield return null;
		}
		for(int i = 0; i < endListItem.Count; i++)
		{
			// Staggers items by 0.1 each, so item 0 starts at once and item 3 after 0.3.
			endListItem[i].PlayTween(i*0.1f);
		}
		gridTween.ResetToBeginning ();
		gridTween.PlayForward();
	}
	void OnDisable()
	{
		for (int i = 0; i < endListItem.Count; i++)
		{
			endListItem[i].TweenReset();
		}
	}
	/// <summary>
	/// Destroys earlier items before rebuilding, so each call replaces the list rather than
	/// appending to it. With no bosses, only the empty marker shows.
	/// </summary>
	public void RefreshEndList()
	{
		for (int i = 0; i < endListItem.Count; i++)
		{
			NGUITools.Destroy(endListItem[i].cachedGameObject);
		}
		endListItem.Clear();
		
		
		if(BossUI.endBossList.Count == 0)
		{
			endEmpty.SetActive(true);
		}
		else
		{
			for(int i = 0;i< BossUI.endBossList.Count;i++)
			{
				GameObject obj = NGUITools.AddChild(endGrid.gameObject,BossUI.Instance.endPrefab);
				BossListItem item = obj.GetComponent<BossListItem>();
				item.SetBoss(BossUI.endBossList[i]);
				obj.SetActive(true);
				obj.name = GameObjectUtil.GetDecimalStringThree(i);
				endListItem.Add(item);
			}
			endEmpty.SetActive(false);
			endGrid.repositionNow = true;
			endSv.ResetPosition();
		}
	}
}
