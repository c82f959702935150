/*
 * Hosts the guild buff screen with a use tab and an upgrade tab, and exposes the live instance
 * through a static property so other code, such as the upgrade popup, can reach its buffUpgrade
 * part. Awake registers the instance and, during battle, shows the top user bar with guild info;
 * OnDestroy clears the instance and hides that bar again.
 */
using UnityEngine;




public class GuildUpgradeUI : StackableUI
{
    public enum Type { Grade, Fishery, Gotcha, GoldBuff, ExpBuff }

    public enum Tab
    {
        USE, UPGRADE, 

    }

    public UIToggle[] toggles;
    /// <summary>
    /// Indexed in step with toggles: 0 is the use tab and 1 the upgrade tab.
    /// </summary>
    static string[] subtitles = {"guildbuffuse", "guildbuffupgrade"};
    public UILabel subtitleLb;
    public Transform focus;
    public BuffUpgrade buffUpgrade;
    public BuffUse buffUse;
    public static uint goldBuffCharge = 10;
    public static uint expBuffCharge = 10;
    private static GuildUpgradeUI instance;
    public static GuildUpgradeUI Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (SingletonMonoBehaviour<UIManager>.Instance.onBattle)
        {
            SingletonMonoBehaviour<TopUserInfo>.Instance.SetGuildInfo();
            SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(true);
        }

        instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        instance = null;

        if (SingletonMonoBehaviour<UIManager>.Instance.onBattle && SingletonMonoBehaviour<TopUserInfo>.Instance != null)
        {
            SingletonMonoBehaviour<TopUserInfo>.Instance.cachedGameObject.SetActive(false);
        }
    }

    public override void OnTop()
    {
        base.OnTop();
        SingletonMonoBehaviour<TopUserInfo>.Instance.SetGuildInfo();
    }

    public void Init(Tab tab)
    {
        // Must run before Open so the chosen toggle is the one active at start; Tab values line up
        // with toggles indices.
        toggles[(int)tab].startsActive = true;
        Open();
    }

    public void OnTabChanged()
    {
        
        // Runs for each toggle change, but only the toggle turning on is handled; any name other
        // than "use" counts as the upgrade tab.
        if (UIToggle.current.value)
        {
            if (UIToggle.current.name.Equals("use"))
            {
                subtitleLb.text = Localization.Get(subtitles[0]);
                // The focus marker is moved under the selected toggle and zeroed so it sits on it,
                // then NGUI is told the hierarchy changed.
                focus.SetParent(toggles[0].transform);
                focus.localPosition = Vector3.zero;
                NGUITools.MarkParentAsChanged(toggles[0].gameObject);
                
            }
            else
            {
                subtitleLb.text = Localization.Get(subtitles[1]);
                focus.SetParent(toggles[1].transform);
                focus.localPosition = Vector3.zero;
                NGUITools.MarkParentAsChanged(toggles[1].gameObject);
            }
        }
    }







}
