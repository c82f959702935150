/*
 * Shows one server notice. Closing it asks MainMenuUI for the next one. Load adds the prefab under
 * the popup root and calls Init. Init shows the text and the link button if there is a redirect
 * URL, and it loads an optional body image. OnTodayBtn records this notice's index under today's
 * date before closing. The closed flag makes the next-notice call happen once.
 */
using UnityEngine;
using System;
using System.Collections;

// A notice of the server shown in the lobby, one after another (MainMenuUI.ShowNotice)
public class ServerNoticePopup : DisappearPopupUI
{
	public UILabel bodyLb;
	public UITexture bodyTexture;
	public GameObject linkBtn;

	private ServerNoticeData notice;
	private bool closed;

	public static void Create(ServerNoticeData data)
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(data));
	}

	private static IEnumerator Load(ServerNoticeData data)
	{
		AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "ServerNoticePopup");
		yield return ar;

		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
		go.GetComponent<ServerNoticePopup>().Init(data);
	}

	private void Init(ServerNoticeData data)
	{
		notice = data;
		bodyLb.text = data.bodyText;
		linkBtn.SetActive(!string.IsNullOrEmpty(data.redirectURL));
		bodyTexture.gameObject.SetActive(false);
		// The texture stays hidden until the download succeeds; on an error it stays hidden.
		if (!string.IsNullOrEmpty(data.bodyURL))
			StartCoroutine(LoadBody(data.bodyURL));

		Open();
	}

	private IEnumerator LoadBody(string url)
	{
		using (WWW www = new WWW(url))
		{
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				bodyTexture.mainTexture = www.texture;
				bodyTexture.gameObject.SetActive(true);
			}
		}
	}

	public void OnLinkBtn()
	{
		Application.OpenURL(notice.redirectURL);
	}

	// Not again today: the indexes of the day, as MainMenuUI.checkNoticeShow reads them
	public void OnTodayBtn()
	{
		// Indexes are appended only if "NoticeDay" still holds today. Otherwise the list starts
		// over. For example, "3" then index 7 gives "3/7".
		string today = DateTime.Today.ToString();
		string indexs = PlayerPrefs.GetString("NoticeDay", string.Empty).Equals(today) ? PlayerPrefs.GetString(today, string.Empty) : string.Empty;
		PlayerPrefs.SetString("NoticeDay", today);
		PlayerPrefs.SetString(today, string.IsNullOrEmpty(indexs) ? notice.nIndex.ToString() : indexs + "/" + notice.nIndex);
		Back();
	}

	public override void Back()
	{
		base.Back();

		// Back can be called more than once, for example while the tween plays. base.Back runs
		// every time, but the next notice is requested only once.
		if (closed)
			return;
		closed = true;

		// the next notice
		if (MainMenuUI.Instance != null)
			MainMenuUI.Instance.ShowNotice();
	}
}
