/*
 * Singleton owning the shared message box and the currency particle effects. ShowPopup lazily
 * creates the single PopupComponent and, if it is already showing, pushes the current description
 * onto a static stack before showing the new one; ClosePopup hides it and restores the most recent
 * stacked description. The effect methods spawn prefabs by index from currencyEffectAssets, and
 * the button sounds play only when effects are enabled in the config.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : SingletonMonoBehaviour<PopupManager>
{
	public AudioClip buttonPositive;
	public AudioClip buttonNegative;

	PopupComponent popup;
	/// <summary>
	/// Creates the message box on first use and keeps it hidden until a popup is shown.
	/// </summary>
	public PopupComponent PopupBody
	{
		get
		{
			if(popup == null)
			{
				GameObject prefab = AssetManager.LoadResource<GameObject>("PopupComponent");
				popup = NGUITools.AddChild(cachedGameObject, prefab).GetComponent<PopupComponent>();
				popup.cachedGameObject.SetActive(false);
			}
			return popup;
		}
	}

	/// <summary>
	/// Descriptions of popups hidden by newer ones, restored one at a time by ClosePopup.
	/// </summary>
	static Stack<PopupDescription> stack = new Stack<PopupDescription>();
	static PopupDescription current;

	public struct PopupDescription
	{
		public string title;
		public string text;
		public PopupType type;
		public System.Action onYes;
		public System.Action onNo;
		public SortID sid;
		public uint currencyAmount;
	}

	public AssetLoadInfoList currencyEffectAssets;

	/// <summary>
	/// Spawns the effect prefab at index num at pos; onEnd goes to its auto-destructor.
	/// </summary>
	void CurrencyEffect(Vector3 pos, int num, System.Action onEnd)
	{
		GameObject prefab = currencyEffectAssets.LoadPrefab(num);
		GameObject go = NGUITools.AddChild(cachedGameObject, prefab);
		go.transform.position = pos;
		go.GetComponent<ParticleAutoDestructor>().Init(onEnd, false);
	}

	public void PlayUseGold(Vector3 pos, System.Action onEnd = null)
	{
		CurrencyEffect(pos, 0, onEnd);
	}

	public void PlayUseJewel(Vector3 pos, System.Action onEnd = null)
	{
		CurrencyEffect(pos, 1, onEnd);
	}

	public void PlayUseEnergy(Vector3 pos, System.Action onEnd = null)
	{
		CurrencyEffect(pos, 2, onEnd);
	}

	/// <summary>
	/// Plays the jump-up effect (index 3) at spos, then moves the currency effect from spos to epos
	/// over one second, calling OnEnd on it when the move completes.
	/// </summary>
	void CurrencyInEffect(int num, Vector3 spos, Vector3 epos, System.Action onEnd)
	{
		GameObject prefabJumpUp = currencyEffectAssets.LoadPrefab(3);
		GameObject goJumpUp = NGUITools.AddChild(cachedGameObject, prefabJumpUp);
		goJumpUp.transform.position = spos;
		
		GameObject prefab = currencyEffectAssets.LoadPrefab(num);
		GameObject go = NGUITools.AddChild(cachedGameObject, prefab);
		go.transform.position = spos;
		go.GetComponent<ParticleAutoDestructor>().Init(onEnd, true);
		
		Hashtable ht = new Hashtable();
		ht.Add("position", epos);
		ht.Add("time", 1);
		ht["easetype"] = "easeInOutQuart";
		ht["oncompletetarget"] = go;
		ht["oncomplete"] = "OnEnd";
		iTween.MoveTo(go, ht);
	}

	public void PlayEnergyIn(Vector3 spos, Vector3 epos, System.Action onEnd = null)
	{
		CurrencyInEffect(2, spos, epos, onEnd);
	}

	public void PlayGoldIn(Vector3 spos, Vector3 epos, System.Action onEnd = null)
	{
		CurrencyInEffect(6, spos, epos, onEnd);
	}

	public void PlayExpIn(Vector3 spos, Vector3 epos, System.Action onEnd = null)
	{
		CurrencyInEffect(4, spos, epos, onEnd);
	}

	public void PlayJewelIn(Vector3 spos, Vector3 epos, System.Action onEnd = null)
	{
		CurrencyInEffect(7, spos, epos, onEnd);
	}

	public void OnCurrencyInEffect(Vector3 pos, System.Action onEnd = null)
	{
		CurrencyEffect(pos,5, onEnd);
	}

	/// <summary>
	/// A popup shown while another is visible pushes the visible one onto the stack, so nested
	/// popups close in reverse order.
	/// </summary>
	public void ShowPopup(string title, string text, PopupType ptype, SortID sid = SortID.GOLD, uint currencyAmount = 0, System.Action onYes = null, System.Action onNo = null)
	{
		if(popup == null)
		{
			GameObject prefab = AssetManager.LoadResource<GameObject>("PopupComponent");
			popup = NGUITools.AddChild(cachedGameObject, prefab).GetComponent<PopupComponent>();
			popup.cachedGameObject.SetActive(false);
		}
		if(popup.cachedGameObject.activeSelf == true)
		{
			stack.Push(current);
		}
		PopupDescription desc = new PopupDescription();
		current = desc;
		current.title = title;
		current.text = text;
		current.type = ptype;
		current.onYes = onYes;
		current.onNo = onNo;
		current.sid = sid;
		current.currencyAmount = currencyAmount;
		popup.SetPopup(current);
	}

	/// <summary>
	/// Hides the box and, if any popup was stacked, shows the most recently hidden one again.
	/// </summary>
	public void ClosePopup()
	{
		popup.cachedGameObject.SetActive(false);
		if(stack.Count == 0) return;
		current = stack.Pop();
		popup.SetPopup(current);
	}

	public void PlayPositive()
	{
		if(ConfigUI.Effect == false) return;
		NGUITools.PlaySound(buttonPositive);
	}

	public void PlayNagative()
	{
		if(ConfigUI.Effect == false) return;
		NGUITools.PlaySound(buttonNegative);
	}
}
