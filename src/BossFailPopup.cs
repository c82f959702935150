/*
 * Builds the popup shown after a failed boss fight. Create loads the prefab asynchronously, and
 * Init fills it from the current battle fish, the accumulated damage and the remaining HP ratio.
 * Closing it sets the main menu to the BOSS tab and leaves the battle through GuildExit.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class BossFailPopup : DisappearPopupUI 
{
    public UISprite bossIcon;
    public FixedUILabel remainHp;
    public UILabel attackAmount;
    public UILabel licenseLb;
    public UISprite license;

    public static void Create(int accumdamage, uint remainratio)
    {
        CoroutineManager.Instance.SetCoroutine(Load(accumdamage, remainratio));
    }

    static IEnumerator Load(int accumdamage, uint remainratio)
    {
        var ar = AssetManager.LoadPrefabAsync("uiprefab", "BossFailPopup");
        yield return ar;

        var prefab = ar.asset as GameObject;

        var go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);

        var p = go.GetComponent<BossFailPopup>();

        p.Init(accumdamage, remainratio);
    }

    void Init(int accumdamage, uint remainratio)
    {
        uint fishid = Battle.Instance.fd.attribute.fishID;

        ServerFishData fishData = GameManager.Instance.GetFishDataByID(fishid);

        bossIcon.spriteName = ServerFishData.GetFishIconSpritename(fishid);
        // The license number is appearAreaID / 100 by integer division, and the colour arrays are
        // indexed from 0, so areaID 305 gives license 3 and colour index 2.
        licenseLb.text = (fishData.appearAreaID / 100).ToString();
        license.gradientTop = UIManager.Instance.licenseTopColors[fishData.appearAreaID / 100 - 1];
        license.gradientBottom = UIManager.Instance.licenseBtColors[fishData.appearAreaID / 100 - 1];
        attackAmount.text = accumdamage.ToString();
        remainHp.text = remainratio;

        // Added before Open, so the exit action is in place whenever the popup's onBack event
        // fires.
        onBack.AddListener(() =>
        {
            MainMenuUI.directUI = MainMenuUI.Tab.BOSS;
            BattleUI.Instance.castingReady.GuildExit();
        });

        Open();
    }
}
