/*
 * Level-up popup that can't be closed until a delay has passed. Awake hides the back button. Init
 * shows the level, records a retention event and opens the popup, and when a license-quest battle
 * is waiting on the quest info popup it adds a back listener that opens it. OnBlackEnd shows the
 * body and starts WaitBack, which enables closing after dtime seconds. Until then, Back does
 * nothing.
 */
using UnityEngine;

public class LevelupPopup : PopupUI
{
    /// <summary>
    /// Seconds between OnBlackEnd and the point when the back button appears and Back starts
    /// working.
    /// </summary>
    public float dtime;
    public GameObject backbtn;
    public UILabel lv;
    public AudioClip congClip;
    public GameObject body;
    private bool canBack;

    void Awake()
    {
        canBack = false;
        backbtn.SetActive(false);
    }

    private void OnEnable()
    {
        // The sound plays each time the object is enabled, not only once on creation.
        SoundManager.Instance.PlayEffect(congClip);
    }

    public static void Create()
    {
        CoroutineManager.Instance.SetCoroutine(Load());
    }

    private static System.Collections.IEnumerator Load()
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "LevelupPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
        go.GetComponent<LevelupPopup>().Init();
        yield break;
    }

    public void Init()
    {
        lv.text = Singleton<UserData>.Instance.Level.ToString();

        // The listener is added only in battle, on the license quest map, and while the quest info
        // flag is set.
        if (UIManager.Instance.onBattle && BattleUI.Instance.onlicensequestMap && CastingReadyUI.openQuestInfoPopup == true)
        {
            this.onBack.AddListener(() =>
                {
                    // Clearing the flag before the popup is created means a later level-up won't
                    // add the listener again.
                    CastingReadyUI.openQuestInfoPopup = false;
                    UIManager.Instance.touchBlock = true;
                    QuestInfoPopup.Create();
                });
        }

        AdbrixManager.Instance.Retention("levelup", Singleton<UserData>.Instance.Level.ToString());
        Open();
    }

    private System.Collections.IEnumerator WaitBack()
    {
        yield return new WaitForSeconds(dtime);
        canBack = true;
        backbtn.SetActive(true);
    }

    public override void Back()
    {
        // Calls before WaitBack finishes return without closing.
        if (!canBack) return;
        base.Back();
    }

    public void OnBlackEnd()
    {
        body.SetActive(true);
        // Runs on this component, so the wait stops if the popup is disabled or destroyed first.
        StartCoroutine(WaitBack());
    }
}
