/*
 * Plays the opening of a gotcha box and shows the item that was won. Create starts a coroutine
 * that loads the prefab asynchronously, places it under the PopupManager object and calls Init.
 * Init stores the result, adds the area logo for the licence and chooses one of three
 * presentations: premium when premium is 1, guild when it is 2, normal otherwise. Each
 * presentation fills the detail card that matches the result's sort ID, and Init blocks keys for
 * one second. OnEnable fills the bait card through FindCamera, and Back restores the background
 * music.
 */
using UnityEngine;
using System.Collections;

public class GotchaResultUI : PopupUI
{
    public Animation camAnimation;
	public Animation openAnimation;
    public Animation guildAnimation;
	public GameObject premiumEffect;
	public GameObject normalEffect;
	public GameObject normalAreaLogoSpot;
	public GameObject premiumAreaLogoSpot;

	public DetailRodListItem normalRodinfo;
	public DetailLureListItem normalLureinfo;

	public DetailRodListItem spRodinfo;
	public DetailLureListItem spLureinfo;

    // 길드 열기
    public DetailRodListItem guildRodInfo;
    public DetailLureListItem guildLureInfo;

    // 광석 및 미끼
    public FiberListItem fiberinfo;
    public DetailBaitListItem baitInfo;

    public UILabel bonusGoldLb;

	public AudioClip premiumClip;
	public AudioClip normalClip;

	/// <summary>
	/// Shared by Init, OnEnable, FindCamera and Back.
	/// </summary>
	private GotchaResult currentResult;
	public static void Create(int premium, GotchaResult result, byte licenseid = 0)
	{
		SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(premium, result, licenseid));
	}

	private static IEnumerator Load(int premium, GotchaResult result, byte licenseid)
	{
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "GotchaResultUI");
		yield return ar;
		GameObject prefab = ar.asset as GameObject;
		GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        go.GetComponent<GotchaResultUI>().Init(premium, result, licenseid);
	}
    private void OnEnable()
    {
        // Enabling the popup clears the touch block and stops the background music, which Back
        // resumes.
        SingletonMonoBehaviour<UIManager>.Instance.touchBlock = false;
        SingletonMonoBehaviour<SoundManager>.Instance.StopBg();

        // In this file the bait card is filled only here, through FindCamera; Init never fills it.
        if (currentResult.sortID == SortID.BAIT)
	    {
	        StartCoroutine(FindCamera());
	    }
    }

	public override void Back()
	{
		base.Back();
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBg(null);
		// A result code of 5 shows the mailwarn7 toast after the popup closes.
		if (currentResult.ret == 5)
		{
			SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("mailwarn7"));
		}
	}

    IEnumerator FindCamera()
    {
        // Waits one frame at a time until a camera renders layer 10. If none appears, the
        // coroutine keeps polling until the component is disabled or destroyed.
        while (true)
        {
            yield return null;
            if (NGUITools.FindCameraForLayer(10) != null)
                break;
        }

        EncInvenItem ii = new EncInvenItem(currentResult.invenIDX, currentResult.itemID, currentResult.itemAmount, 1);
        baitInfo.SetBait(ii, 25, 10);
        baitInfo.cachedGameObject.SetActive(true);
    }

	private void Init(int premium, GotchaResult result, byte licenseid)
	{
		currentResult = result;

        // A licence ID of 0 means the user's own licence, so licence 3 loads the prefab
        // "AreaLogo3".
        byte license_id = licenseid != 0 ? licenseid : (byte)Singleton<UserData>.Instance.LicenseID;
		GameObject area = AssetManager.LoadPrefab("uiprefab", "AreaLogo" + license_id, "Assets/Contents/Prefab/Lobby/AreaLogo" + license_id + ".prefab");
        // The layer is changed on the loaded prefab itself. Each presentation then adds its own
        // copy under its logo spot.
        UIManager.ChangeLayers(area, (int)UILayer.POPUP);

		// Only this premium path shows the bonus gold label.
		if (premium == 1)
		{
			openAnimation.Play("action_sp");
			camAnimation.Play("01mv_in");
			premiumEffect.SetActive(true);
			NGUITools.AddChild(premiumAreaLogoSpot, area);
			bonusGoldLb.text = result.bonusGold.ToString();
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(premiumClip);

            if (result.sortID == SortID.ROD)
			{
				EncInvenRod newRod = new EncInvenRod(result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, 1);
				spRodinfo.SetRod(newRod);
				spRodinfo.cachedGameObject.SetActive(true);
			}
            else if (result.sortID == SortID.LINE)
			{
				EncInvenLine newLine = new EncInvenLine(result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, 1);
				// A line is shown on the same rod card as a rod.
				spRodinfo.SetLine(newLine);
				spRodinfo.cachedGameObject.SetActive(true);
			}
            else if (result.sortID == SortID.LURE)
			{
				EncInvenLure newLure = new EncInvenLure(result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, result.itemAmount, 1);
				spLureinfo.SetLure(newLure);
				spLureinfo.cachedGameObject.SetActive(true);
			}
		}
        else if (premium == 2)
        {
            openAnimation.Play("action_guild");
            camAnimation.Play("01mv_in");
            premiumEffect.SetActive(true);
            NGUITools.AddChild(premiumAreaLogoSpot, area);                        
            // The guild path reuses the premium effect and logo spot but plays the normal sound
            // clip.
            SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(normalClip);

            if (result.sortID == SortID.ROD)
            {
                // 낚시대 이펙트
                guildAnimation.Play("ppop3");
                EncInvenRod newRod = new EncInvenRod(result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, 1);
                guildRodInfo.SetRod(newRod);
                guildRodInfo.cachedGameObject.SetActive(true);
            }
            else if (result.sortID == SortID.LINE)
            {
                // 낚시줄 이펙트
                guildAnimation.Play("ppop3");
                EncInvenLine newLine = new EncInvenLine(result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, 1);
                guildRodInfo.SetLine(newLine);
                guildRodInfo.cachedGameObject.SetActive(true);
            }
            else if (result.sortID == SortID.LURE)
            {
                // 미끼 이펙트
                guildAnimation.Play("ppop3");
                EncInvenLure newLure = new EncInvenLure(result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, result.itemAmount, 1);
                guildLureInfo.SetLure(newLure);
                guildLureInfo.cachedGameObject.SetActive(true);
            }
            else if (result.sortID == SortID.FIBER)
            {
                // 광석 이펙트
                guildAnimation.Play("ppop4");
                EncInvenItem newFiber = new EncInvenItem(result.invenIDX, result.itemID, result.itemAmount, 1);
                fiberinfo.SetFiber(newFiber);
                fiberinfo.cachedGameObject.SetActive(true);
            }
            else if (result.sortID == SortID.BAIT)
            {
                // 지렁이 이펙트
                guildAnimation.Play("ppop4");
            }
        }
        else
		{
			openAnimation.Play("action_nor");
			camAnimation.Play("00mv_in");
			normalEffect.SetActive(true);
			NGUITools.AddChild(normalAreaLogoSpot, area);			
			SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(normalClip);

            // The normal path has no fiber card, so for fiber and bait only the animation and
            // effect are shown.
            if (result.sortID == SortID.ROD)
			{
				EncInvenRod newRod = new EncInvenRod(result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, 1);
				normalRodinfo.SetRod(newRod);
				normalRodinfo.cachedGameObject.SetActive(true);
			}
            else if (result.sortID == SortID.LINE)
			{
				EncInvenLine newLine = new EncInvenLine(result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, 1);
				normalRodinfo.SetLine(newLine);
				normalRodinfo.cachedGameObject.SetActive(true);
			}
            else if (result.sortID == SortID.LURE) //lure
			{
				EncInvenLure newLure = new EncInvenLure(result.invenIDX, result.itemID, result.option1ID, result.option1Value, result.option2ID, result.option2Value, result.option3ID, result.option3Value, result.itemAmount, 1);
				normalLureinfo.SetLure(newLure);
				normalLureinfo.cachedGameObject.SetActive(true);
			}
		}

		// Keys stay blocked for one second. Invoke calls SetKeyEnable by name, so renaming that
		// method breaks the unblock.
		SingletonMonoBehaviour<UIManager>.Instance.keyBlock = true;
		Invoke("SetKeyEnable", 1.0f);
		Open();
	}

	void SetKeyEnable()
	{
		SingletonMonoBehaviour<UIManager>.Instance.keyBlock = false;
	}
}
