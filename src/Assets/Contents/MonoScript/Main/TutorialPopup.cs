/*
 * Tutorial text popup reached through a static Instance. Init registers the instance, shows the
 * script box and loads the text for key tutorial{n}text, so 3 reads tutorial3text. Next and the
 * back key destroy the popup, and OnDestroy clears the instance.
 */
using UnityEngine;

public class TutorialPopup : CachedMonoBehaviour
{
	private static TutorialPopup instance;

	public static TutorialPopup Instance
	{
		get { return instance; }
	}

	public UISprite						character;
	public GameObject scriptbox;
	public UILabel text;

	public static void Create(int tutonum)
	{
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		instance = null;
	}

	private void Init(int tutonum)
	{
		instance = this;
		scriptbox.SetActive(true);

		text.text = Localization.Get("tutorial" + tutonum + "text");
	}

	public void OnBackKey()
	{
		Next();
	}

	public void Next()
	{
		Destroy(this.cachedGameObject);
	}
}
