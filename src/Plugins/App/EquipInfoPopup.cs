/*
 * Shows a help popup whose title and body text come from localization keys chosen by the caller's
 * topic. Each public static Create method loads the prefab synchronously through GetPopup,
 * attaches a new instance under the PopupManager object, and passes its argument to a matching
 * private Init method. Every Init fills the two labels and then opens the popup. A new instance is
 * made for each call, and no state is shared between calls.
 */
using UnityEngine;

public class EquipInfoPopup : DisappearPopupUI
{
    public UILabel title;
    public UILabel comment;

    /// <summary>
    /// Loads the prefab from the "uiprefab" bundle without a coroutine, so the popup already exists
    /// when the Create caller returns. The component it returns is the one each Init runs on.
    /// </summary>
    static EquipInfoPopup GetPopup()
    {
        GameObject prefab = AssetManager.LoadPrefab("uiprefab", "EquipInfoPopup", "Assets/Contents/Prefab/Lobby/EquipInfoPopup.prefab");
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab);
        return go.GetComponent<EquipInfoPopup>();
    }

    public static void CreatePvPPoint(bool istop) { GetPopup().InitPvPPoint(istop); }

    /// <summary>
    /// When istop is true, the "max" keys are used. When it is false, the "now" title key is used
    /// with the description key that has no prefix.
    /// </summary>
    void InitPvPPoint(bool istop)
    {
        if (istop)
        {
            title.text = Localization.Get("maxpvppoint");
            comment.text = Localization.Get("maxpvppointdesc");
        }
        else
        {
            title.text = Localization.Get("nowpvppoint");
            comment.text = Localization.Get("pvppointdesc");
        }

        Open();
    }

    public static void CreatePvPRank(bool istop) { GetPopup().InitPvPRank(istop); }

    /// <summary>
    /// Uses the same choice as InitPvPPoint, applied to the rank keys.
    /// </summary>
    void InitPvPRank(bool istop)
    {
        if (istop)
        {
            title.text = Localization.Get("maxpvprank");
            comment.text = Localization.Get("maxpvprankdesc");
        }
        else
        {
            title.text = Localization.Get("nowpvprank");
            comment.text = Localization.Get("pvprankdesc");
        }

        Open();
    }

    public static void CreateContest(byte ctype) { GetPopup().InitContest(ctype); }

    public static void CreateEquip(SortID sid) { GetPopup().InitEquip(sid); }

    public static void CreateQuest(QuestUI.Tabs qtype) { GetPopup().InitQuest(qtype); }

    public static void CreateDailyQuest() { GetPopup().InitDailyQuest(); }

    public static void CreateStrength() { GetPopup().InitStrength(); }
    public static void CreateDistance() { GetPopup().InitDistance(); }
    public static void CreateLicense() { GetPopup().InitLicense(); }
    public static void CreateGotcha() { GetPopup().InitGotcha(); }

    /// <summary>
    /// The body key is built from the byte value, so ctype 3 reads "contesttype3desc". The title is
    /// the same for every contest type.
    /// </summary>
    void InitContest(byte type)
    {
        title.text = Localization.Get("contestrule");
        comment.text = Localization.Get("contesttype" + type + "desc");

        Open();
    }

    void InitGotcha()
    {
        title.text = Localization.Get("gotcha");
        comment.text = Localization.Get("gotchadesc");

        Open();
    }

    void InitLicense()
    {
        title.text = Localization.Get("license");
        comment.text = Localization.Get("licensedesc");

        Open();
    }

    void InitStrength()
    {
        title.text = Localization.Get("strformat");
        comment.text = Localization.Get("strdesc");

        Open();
    }

    void InitDistance()
    {
        title.text = Localization.Get("distformat");
        comment.text = Localization.Get("distdesc");

        Open();
    }

    /// <summary>
    /// Only TODAY, LICENSE and HIDDEN set the labels. Any other tab value keeps whatever text the
    /// prefab carries and still opens the popup.
    /// </summary>
    void InitQuest(QuestUI.Tabs qtype)
    {
        switch (qtype)
        {
            case QuestUI.Tabs.TODAY:
                title.text = Localization.Get("dailyquest");
                comment.text = Localization.Get("dailyquestdesc");
                break;
            case QuestUI.Tabs.LICENSE:
                title.text = Localization.Get("licensequest");
                comment.text = Localization.Get("licensequestdesc");
                break;
            case QuestUI.Tabs.HIDDEN:
                title.text = Localization.Get("hiddenquest");
                comment.text = Localization.Get("hiddenquestdesc");
                break;
        }

        Open();
    }

    /// <summary>
    /// Uses the same keys as the TODAY tab of InitQuest, but opens with Open(2) instead of the
    /// default Open().
    /// </summary>
    void InitDailyQuest()
    {
        title.text = Localization.Get("dailyquest");
        comment.text = Localization.Get("dailyquestdesc");

        Open(2);
    }

    /// <summary>
    /// Title keys do not follow the case order: ROD uses "sortid11" while GOLD uses "sortid1", and
    /// FISHMEAL uses "baitmat". Any SortID not listed falls through to the special shop keys.
    /// </summary>
    void InitEquip(SortID sid)
    {
        switch (sid)
        {
            case SortID.ROD: title.text = Localization.Get("sortid11"); comment.text = Localization.Get("roddesc"); break;
            case SortID.LINE: title.text = Localization.Get("sortid12"); comment.text = Localization.Get("linedesc"); break;
            case SortID.LURE: title.text = Localization.Get("sortid13"); comment.text = Localization.Get("luredesc"); break;
            case SortID.BAIT: title.text = Localization.Get("sortid14"); comment.text = Localization.Get("baitdesc"); break;
            case SortID.GOLD: title.text = Localization.Get("sortid1"); comment.text = Localization.Get("golddesc"); break;
            case SortID.JEWEL: title.text = Localization.Get("sortid2"); comment.text = Localization.Get("jeweldesc"); break;
            case SortID.FIBER: title.text = Localization.Get("sortid20"); comment.text = Localization.Get("fiberdesc"); break;
            case SortID.FLOUR: title.text = Localization.Get("sortid24"); comment.text = Localization.Get("flourdesc"); break;
            case SortID.ENERGY: title.text = Localization.Get("sortid3"); comment.text = Localization.Get("energydesc"); break;
            case SortID.FISHMEAL: title.text = Localization.Get("baitmat"); comment.text = Localization.Get("baitmatdesc"); break;
            default: title.text = Localization.Get("specialshop"); comment.text = Localization.Get("specialshopdesc"); break;
        }
        Open();
    }
}
