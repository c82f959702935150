/*
 * Plays a sub-area unlock animation and then swaps itself for the new-map popup. One Init overload
 * also moves the lock graphic to a given world position, while the other leaves it where the
 * prefab puts it. Both Create overloads load the prefab synchronously and parent it under the
 * popup root.
 */
using UnityEngine;
using System;

public class MapUnlockPopup : PopupUI {
	
	public Transform lockTrans;
	uint map;
	System.Action onEnd;
		
	public void Init(uint newmap, UnityEngine.Vector3 pos, System.Action onanimEnd) {
		map = newmap;
		lockTrans.position = pos;
		onEnd = onanimEnd;
		
		Open();
	}
	
	public void Init(uint newmap, System.Action onanimEnd) {
		map = newmap;
		onEnd = onanimEnd;
		Open();
	}
	
	/// <summary>
	/// Runs the caller's callback first, then queues NewMapOpenPopup for the same map on onBack so
	/// it appears once this popup has closed.
	/// </summary>
	public void OnUnLockEnd() {
		if(onEnd != null) {
			onEnd();
		}
		
		onBack.AddListener(() => {
			NewMapOpenPopup.Create(map);
		});		//맵오픈 팝업이 갱신문제로 덮어쓰지 못해서, 하나 띄우고 지우고 다시 띄우는 걸로...
		
		Back();
	}
	
	public static void Create (uint newmap, UnityEngine.Vector3 pos, System.Action onEnd)
	{
		// Synchronous load, unlike the async coroutine used by MapOpenPopup.
		GameObject prefab = AssetManager.LoadPrefab("uiprefab","MapUnlockPopup","Assets/Contents/Prefab/Lobby/MapUnlockPopup.prefab");
		GameObject go = NGUITools.AddChild (PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<MapUnlockPopup>().Init(newmap, pos, onEnd);
	}
	
	public static void Create (uint newmap, System.Action onEnd)
	{
		GameObject prefab = AssetManager.LoadPrefab("uiprefab","MapUnlockPopup","Assets/Contents/Prefab/Lobby/MapUnlockPopup.prefab");
		GameObject go = NGUITools.AddChild (PopupManager.Instance.cachedGameObject, prefab);
		go.GetComponent<MapUnlockPopup>().Init(newmap, onEnd);
	}
}
