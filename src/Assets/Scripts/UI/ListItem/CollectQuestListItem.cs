/*
 * Shows one collection quest of up to three fish and its next reward step. SetQuest copies the
 * quest's fish into the private fish array and fills each used slot from the fish-book. It also
 * counts TotalFish and CatchedFish and keeps the lowest best star in _minStar. RefreshItem then
 * reads the claimed step from Collect and tells rewardInfo whether the next step is locked.
 * OnReward plays the reward effect or adds the item to inventory, records the new step and
 * refreshes, and the detail buttons open a popup for a single slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectQuestListItem : ListItem
{
    public int TotalFish { get; private set; }
    public int CatchedFish { get; private set; }

    public static uint selectedQuest = 0;

    uint _questID = 0;
    uint _areaID = 0;
    List<CollectRewardData> rewardDataList;

    /// <summary>
    /// _rewardStep is the last claimed step, or 0 when Collect has no entry. RefreshItem compares
    /// _minStar against it to decide whether the next step is open.
    /// </summary>
    byte _rewardStep = 0;
    byte _minStar = 0;

    public List<GameObject> fishObjectList = null;
    public List<CollectFishInfo> fishInfoList = null;
    public CollectRewardInfo rewardInfo = null;

    public UILabel questTitle = null;
    public UIButton getRewardBtn = null;
    public GameObject rewardPos = null;

    public void SetQuest(CollectQuestData quest_data)
    {
        _questID = quest_data.questID;
        _areaID = quest_data.areaID;

        fish[0].fishID = quest_data.fish1ID;
        fish[0].appearID = quest_data.fish1AppearID;
        fish[1].fishID = quest_data.fish2ID;
        fish[1].appearID = quest_data.fish2AppearID;
        fish[2].fishID = quest_data.fish3ID;
        fish[2].appearID = quest_data.fish3AppearID;

        // Starts at 5 so that any used slot with a lower best star lowers it; with no used slots
        // it stays at 5.
        _minStar = 5;

        TotalFish = CatchedFish = 0;

        for (int i = 0; i < fish.Length; i++)
        {
            // A fish ID of 0 marks an unused slot, whose object is hidden and which is left out of
            // both counts.
            if (fish[i].fishID == 0)
            {
                fishObjectList[i].SetActive(false);
            }
            else
            {
                ++TotalFish;
                
                Collect.FishbookInfo fishbook = Collect.Instance.fishbooklist.GetFishbook(this.fish[i].fishID, this.fish[i].appearID);
                
                // A fish with no record gets a fresh FishbookInfo, so its weight and star come
                // from that object, and the slot still counts toward TotalFish.
                if(fishbook == null)
                {
                    fishbook = new Collect.FishbookInfo();
                }
                
                fishInfoList[i].Init(this.fish[i].fishID, this.fish[i].appearID, fishbook.bestWeight, fishbook.bestStar);

                if (_minStar > fishbook.bestStar)
                {
                    _minStar = fishbook.bestStar;
                }

                // A slot counts as caught when its best weight is above 0, e.g. two weighed fish
                // out of three used slots give CatchedFish 2.
                CatchedFish += fishbook.bestWeight > 0 ? 1 : 0;
            }
        }

        questTitle.text = Localization.Get("collect" + _questID);
        rewardDataList = GameManager.Instance.GetCollectRewardData(_questID);

        RefreshItem();
    }

    public void OnGetRewardBtn()
    {
        Dictionary<string, object> param = new Dictionary<string, object>() { { "questID", _questID } };

        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1324, OnReward, param, true, true, PopupType.YES_NO);
    }

    void OnReward(string json, int ret)
    {
        if (ret == 1) // 성공
        {
            Dictionary<string, object> resultDic = MUtil.GetDictionaryByJson(json);

            UserData.Instance.Gold = MUtil.SafeGetValue<ulong>(resultDic, "userGold");
            UserData.Instance.Jewel = MUtil.SafeGetValue<ulong>(resultDic, "userJewel");
            byte rewardStep = MUtil.SafeGetValue<byte>(resultDic, "rewardStep");
            long invenIDX = MUtil.SafeGetValue<long>(resultDic, "invenIDX");
            
            // rewardInfo was set up by the last RefreshItem for step _rewardStep + 1, the step
            // just claimed. Gold and jewel play a fly-in toward the top bar, while flour and fish
            // meal go into inventory under the returned invenIDX.
            switch ((SortID)rewardInfo._rewardSortID)
            {
                case SortID.GOLD:
                    PopupManager.Instance.PlayGoldIn(rewardPos.transform.position, TopUserInfo.Instance.goldIcon.position);
                    break;
                case SortID.JEWEL:
                    PopupManager.Instance.PlayJewelIn(rewardPos.transform.position, TopUserInfo.Instance.jewelIcon.position);
                    break;
                case SortID.FLOUR:
                    Inventory.Instance.Add(SortID.FLOUR, invenIDX, (uint)rewardInfo._rewardItemID, (uint)rewardInfo._rewardAmount);
                    ToastManager.Instance.SetToast(Localization.Get("sendrewardinven"));
                    break;
                case SortID.FISHMEAL:
                    Inventory.Instance.Add(SortID.FISHMEAL, invenIDX, (uint)rewardInfo._rewardItemID, (uint)rewardInfo._rewardAmount);
                    ToastManager.Instance.SetToast(Localization.Get("sendrewardinven"));
                    break;
            }
            
            // Recorded before RefreshItem, which rereads the step from Collect.
            Collect.Instance.ReceivedReward(_questID, rewardStep);

            RefreshItem();
        }
        else if (ret == 2) // 모두 받은 상태
        {
            // Only the currency totals are updated before the refresh; nothing is added or
            // animated.
            Dictionary<string, object> resultDic = MUtil.GetDictionaryByJson(json);

            UserData.Instance.Gold = MUtil.SafeGetValue<ulong>(resultDic, "userGold");
            UserData.Instance.Jewel = MUtil.SafeGetValue<ulong>(resultDic, "userJewel");
            byte rewardStep = MUtil.SafeGetValue<byte>(resultDic, "rewardStep");
            
            RefreshItem();
        }
    }

    public void OnInfoBtn()
    {
        CollectQuestPopup.Instance.rewardDetailPopup.Init(rewardDataList, _rewardStep);
    }

    public override void RefreshItem()
    {
        Collect.CollectInfo info = Collect.Instance.collectlist.GetCollectInfo(_questID);

        _rewardStep = info == null ? (byte)0 : info.rewardStep;
        // The next step is locked once the claimed step reaches _minStar. For example, with
        // _minStar 3, _rewardStep 2 shows step 3 open and _rewardStep 3 shows step 4 locked.
        rewardInfo.Init(rewardDataList, (byte)(_rewardStep + 1), !(_rewardStep >= _minStar));
    }

    protected override void OnClick()
    {
        selectedQuest = _questID;

        base.OnClick();
    }

    struct FishData
    {
        public uint fishID;
        public byte appearID;
    }

    /// <summary>
    /// Filled by SetQuest; the three detail buttons read slots 0, 1 and 2 directly.
    /// </summary>
    FishData[] fish = new FishData[3];

    public void OnFish1DetailBtn()
    {
        // Passes the area ID divided by 100, e.g. area 305 gives 3.
        CollectQuestPopup.Instance.collectDetailPopup.Init(fish[0].fishID, fish[0].appearID, _areaID / 100);
    }

    public void OnFish2DetailBtn()
    {
        CollectQuestPopup.Instance.collectDetailPopup.Init(fish[1].fishID, fish[1].appearID, _areaID / 100);
    }

    public void OnFish3DetailBtn()
    {
        CollectQuestPopup.Instance.collectDetailPopup.Init(fish[2].fishID, fish[2].appearID, _areaID / 100);
    }
}
