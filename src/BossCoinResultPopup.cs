/*
 * Shows the boss or gold outcome popup. Create loads the prefab asynchronously under PopupManager,
 * and Init shows the matching panel. Closing the popup returns to the lobby and destroys the
 * effect object that was passed in.
 */
using UnityEngine;
using System.Collections;

public class BossCoinResultPopup : DisappearPopupUI
{
    public GameObject boss;
    public GameObject gold;

    public UILabel goldLb;

    private GameObject effect;

    public static void Create(byte type, uint amount, GameObject effect)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(type, amount, effect));
    }

    private static IEnumerator Load(byte type, uint amount, GameObject effect)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "BossCoinResultPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
        go.GetComponent<BossCoinResultPopup>().Init(type, amount, effect);
    }

    void Init(byte type, uint amount, GameObject effect)
    {
        this.effect = effect;

        // Only type 1 counts as boss. Any other value shows gold and immediately adds amount to
        // the local Gold total.
        if (type == 1) // boss
        {
            boss.SetActive(true);
        }
        else // gold
        {
            gold.SetActive(true);
            goldLb.text = amount.ToString();
            UserData.Instance.Gold += amount;
        }
        
        // Leaving the popup hides the fishing result, moves TopUserInfo to layer 5, refreshes and
        // hides it, then loads the lobby, opening the boss tab for type 1.
        onBack.AddListener(delegate() {
			if (type == 1) MainMenuUI.directUI = MainMenuUI.Tab.BOSS;
			FishingResult.Instance.SetResultEnable(false);
            NGUITools.SetLayer(TopUserInfo.Instance.cachedGameObject, 5);
            TopUserInfo.Instance.thisPanel.Refresh();
            TopUserInfo.Instance.cachedGameObject.SetActive(false);
            UIManager.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_LOBBY, true);
        });
        Open();
    }

    public override void Back()
    {
        NGUITools.Destroy(effect);
        effect = null;
        base.Back();
    }
}
