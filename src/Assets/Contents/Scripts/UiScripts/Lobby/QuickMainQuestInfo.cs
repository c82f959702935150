/*
 * Lobby widget that shows either a shortcut button or the current main quest's fish, star text and
 * progress gauge. SetQuest stores the quest and fills the view. The shortcut button asks the
 * server to enter fishing at Quest.Instance.MaxSubAreaID, first asking for confirmation when bait
 * effects are active. OnEnterFishing then either loads the battle scene or opens the map popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuickMainQuestInfo : MonoBehaviour
{
    public GameObject questInfo;
    public GameObject shortcutBtn;
    public DetailFishListItem fishinfo;
    public UILabel txtQuestFishStar;
    public FixedUILabel txtProgress;
    public UISprite imgGaugeCover;
    private QuestData _data;
    public void SetShortcut()
    {
        questInfo.SetActive(false);
        shortcutBtn.SetActive(true);
    }
    public void SetQuest(QuestData data)
    {
        _data = data;
        questInfo.SetActive(true);
        shortcutBtn.SetActive(false);
        fishinfo.SetQuestFish(_data);
        txtQuestFishStar.text = string.Format(Localization.Get("questfishstar"), _data.fishStar);

        // The sprite covers the unfinished part, so it shrinks as progress grows. For example, 3
        // of 10 fish gives 1 - 0.3 = 0.7. fishCount must be nonzero for the fill to be finite.
        imgGaugeCover.fillAmount = 1f - (float)Quest.Instance.currentMainQuestCount / (float)_data.fishCount;
        txtProgress.SetText(Quest.Instance.currentMainQuestCount, _data.fishCount);
    }

    public void OnShortCutBtn()
    {
        // When bait effects are active, the trip goes through the askexit popup, which receives
        // GoMainQuestArea as its callback instead of calling it directly.
        if (BattleUI.Instance.castingReady.BaitEffectCount > 0)
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("askexit"), PopupType.YES_NO, SortID.GOLD, 0, GoMainQuestArea);
        else
            GoMainQuestArea();
    }

    void GoMainQuestArea()
    {
        //area_id별 baitinfo 만들어서 받아와서 그곳 낚시 시작으로 이동
        Dictionary<string, object> dic = new Dictionary<string, object>() {
                {"areaID", Quest.Instance.MaxSubAreaID}
        };

        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11002, 1204, OnEnterFishing, dic, true, true, PopupType.YES_NO);
    }

    void OnEnterFishing(string json, int ret)
    {
        // Code 1 records the area as the current stage, switches to PVE and loads the battle
        // scene. Code 2 opens the map popup for the same area. Other codes do nothing here.
        if (ret == 1)
        {
            StageManager.Instance.currentStageNumber = Quest.Instance.MaxSubAreaID;
            GameManager.gameMode = GameMode.PVE;
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            StageManager.Instance.castingEnergy = MUtil.SafeGetValue<byte>(dic, "castingEnergy");

            UIManager.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_BATTLE);
        }
        else if (ret == 2)
            MapOpenPopup.Create(Quest.Instance.MaxSubAreaID);
    }
}
