/*
 * Shows one contest entry in either of two modes. SetContest serves the live list: it spawns the
 * fish model and fills times, energy cost, area badge and stamp. It then starts a timer to the end
 * (open) or the start (not open) that calls contestUI.RefreshContest, so contestUI must be
 * assigned first. SetResult fills the same labels plus the top player's profile, with no model or
 * timer. Both store the TournamentInfo used by the enter, rule and reward buttons. Entering checks
 * the unlocked sub-area, sends tIndex and, on success, sets the stage, contest index and game mode
 * before loading the battle scene.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ContestListItem : ListItem
{
    public ContestUI contestUI { get; set; }

    public UILabel subAreaName = null;

    public FixedUILabel contestTime = null;
    public FixedUILabel useEnergy = null;

    public UILabel typeLb = null;
    public UILabel topRankInfo = null;
    public UILabel myRankInfo = null;
    public Transform fishSpot = null;
    public MTimer remainTimer = null;
    public UILabel fishName = null;
    public UISprite fishIcon = null;
    public ProfileInfo topProfile = null;

    public GameObject bigFishStar = null;
    public UISprite appearStamp = null;

    public UISprite imgAraeCircle;
    public UILabel txtAreaNumber;

    /// <summary>
    /// Replaced by SetResult or SetContest; every button handler reads it.
    /// </summary>
    Contest.TournamentInfo _info = default;

    /// <summary>
    /// Decides between the ranking popup and the reward popup in OnRewardBtn; SetResult always sets
    /// it true.
    /// </summary>
    bool isOpen { get; set; }

    void SetFishModel()
    {
        ServerFishData fishData = GameManager.Instance.GetFishDataByID(_info.fishID);

        // Instantiates the fish prefab under fishSpot, then sizes and places it from the fish's
        // scale data.
        GameObject go = NGUITools.AddChild(fishSpot.gameObject, fishData.Prefab);
        FishScaler scaler = fishData.GetFishScale();
        go.transform.localScale = GameObjectUtil.CreateVector3(scaler.uiscale);
        go.transform.localRotation = UnityEngine.Quaternion.identity;
        // The x offset comes from the FishScale.uix table at the fish's uiXIndex; y and z stay 0.
        go.transform.localPosition = new UnityEngine.Vector3(FishScale.uix[scaler.uiXIndex], 0f, 0f);
        NGUITools.SetLayer(go, 9);

        FishMaterialInfo matInfo = go.GetComponent<FishMaterialInfo>();
        matInfo.SetReady(_info.fishID, fishData.appearAreaID / 100);

        // An even tType passes true for the last flag, the same parity test that picks the icon
        // and the stamp.
        matInfo.SetLitMaterial(true, fishData.appearAreaID / 100, _info.tType % 2 == 0);
    }

    public void SetResult(Contest.TournamentInfo info)
    {
        _info = info;
        
        isOpen = true;
        
        // An even tType requests the alternate icon, and the same parity decides the stamp below.
        fishIcon.spriteName = ServerFishData.GetFishIconSpritename(info.fishID, info.tType % 2 == 0);
        fishName.text = ServerFishData.GetFishName(info.fishID);
        subAreaName.text = ServerFisheryData.GetSubAreaName(info.tArea);

        DateTime stTime = UtcTime.GetLocalDateTime(info.stTime);
        DateTime endTime = UtcTime.GetLocalDateTime(info.endTime);

        // Start and end are converted from UTC to local time and shown as 24-hour hours and
        // minutes.
        contestTime.SetText(stTime.ToString("HH:mm"), endTime.ToString("HH:mm"));

        typeLb.text = Localization.Get("contesttype" + info.tType);

        // The area index is the sub-area divided by 100. For example, tArea 204 gives 2, which
        // picks color entry 1 and displays 2, so tArea must be at least 100.
        uint areaIndex = _info.tArea / 100;

        imgAraeCircle.gradientBottom = UIManager.Instance.licenseBtColors[areaIndex - 1];
        imgAraeCircle.gradientTop = UIManager.Instance.licenseTopColors[areaIndex - 1];

        txtAreaNumber.text = areaIndex.ToString();

        // wild is checked before parity and takes stamp 1. Otherwise an even tType takes stamp 0,
        // and an odd one hides the stamp by alpha.
        if (info.wild)
        {
            appearStamp.alpha = 1f;
            appearStamp.spriteName = Collect.stampName[1];
        }
        else if ((info.tType % 2 == 0))
        {
            appearStamp.alpha = 1f;
            appearStamp.spriteName = Collect.stampName[0];
        }
        else
        {
            appearStamp.alpha = 0f;
        }

        // The big-fish star shows only for tType below 3.
        bigFishStar.SetActive(info.tType < 3);

        // A topScore of -1 means nobody has entered, so no top profile is loaded.
        if (info.topScore == -1)
        {
            topRankInfo.text = Localization.Get("nobodypart");
        }
        else
        {
            topProfile.SetOtherProfile(info.topSocialType, info.topSocialIDX, info.topProfileType, info.topPictureID);
            string topFormat = Localization.Get("contestrank1");

            // Types below 5 show the score as a whole number, while 5 and above show it as seconds
            // with two decimals, e.g. 12.5 becomes 12.50s.
            if (info.tType < 5)
            {
                topRankInfo.text = string.Format(topFormat, info.topUser, (int)info.topScore);
            }
            else
            {
                topRankInfo.text = string.Format(topFormat, info.topUser, string.Format("{0:n2}", info.topScore) + "s");
            }
        }

        // A myRank of -1 means the player has not taken part.
        if (info.myRank == -1)
        {
            myRankInfo.text = Localization.Get("nopart");
        }
        else
        {
            string myFormat = Localization.Get("contestrankme");

            if (info.tType < 5)
            {
                myRankInfo.text = string.Format(myFormat, info.myRank, GameManager.NickName, (int)info.myScore);
            }
            else
            {
                myRankInfo.text = string.Format(myFormat, info.myRank, GameManager.NickName, string.Format("{0:n2}", info.myScore) + "s");
            }
        }
    }

    public void SetContest(Contest.TournamentInfo info, bool open)
    {
        isOpen = open;

        _info = info;

        SetFishModel();

        fishName.text = ServerFishData.GetFishName(info.fishID);
        subAreaName.text = ServerFisheryData.GetSubAreaName(info.tArea);

        DateTime stTime = UtcTime.GetLocalDateTime(info.stTime);
        DateTime endTime = UtcTime.GetLocalDateTime(info.endTime);

        contestTime.SetText(stTime.ToString("HH:mm"), endTime.ToString("HH:mm"));
        
        useEnergy.text = StageManager.Instance.tournamentEnergy;

        typeLb.text = Localization.Get("contesttype" + info.tType);

        uint areaIndex = _info.tArea / 100;

        imgAraeCircle.gradientBottom = UIManager.Instance.licenseBtColors[areaIndex - 1];
        imgAraeCircle.gradientTop = UIManager.Instance.licenseTopColors[areaIndex - 1];

        txtAreaNumber.text = areaIndex.ToString();

        if (info.wild)
        {
            appearStamp.alpha = 1f;
            appearStamp.spriteName = Collect.stampName[1];
        }
        else if ((info.tType % 2 == 0))
        {
            appearStamp.alpha = 1f;
            appearStamp.spriteName = Collect.stampName[0];
        }
        else
        {
            appearStamp.alpha = 0f;
        }

        bigFishStar.SetActive(info.tType < 3);

        // Only an open contest shows rankings and counts down to its end; a closed one counts down
        // to its start. This path never loads topProfile.
        if (open)
        {
            if (info.topScore == -1)
            {
                topRankInfo.text = Localization.Get("nobodypart");
            }
            else
            {
                string topFormat = Localization.Get("contestrank1");

                if (info.tType < 5)
                {
                    topRankInfo.text = string.Format(topFormat, info.topUser, (int)info.topScore);
                }
                else
                {
                    topRankInfo.text = string.Format(topFormat, info.topUser, string.Format("{0:n2}", info.topScore) + "s");
                }
            }

            if (info.myRank == -1)
            {
                myRankInfo.text = Localization.Get("nopart");
            }
            else
            {
                string myFormat = Localization.Get("contestrankme");

                if (info.tType < 5)
                {
                    myRankInfo.text = string.Format(myFormat, info.myRank, GameManager.NickName, (int)info.myScore);
                }
                else
                {
                    myRankInfo.text = string.Format(myFormat, info.myRank, GameManager.NickName, string.Format("{0:n2}", info.myScore) + "s");
                } 
            }
            
            remainTimer.StartTimer(info.endTime, contestUI.RefreshContest, Timer_Display_Type.MIN_SEC, Localization.Get("remainendtime"));
        }
        else
        {
            remainTimer.StartTimer(info.stTime, contestUI.RefreshContest, Timer_Display_Type.MIN_SEC, Localization.Get("remainstarttime"));
        }
    }

    public void OnRefreshBtn()
    {

    }

    public void OnRuleBtn()
    {
        EquipInfoPopup.CreateContest(_info.tType);
    }

    public void OnEnterBtn()
    {
        // When the contest's sub-area is above the player's highest unlocked one, a toast is shown
        // and nothing is sent.
        if (UserData.Instance.openSubAreaID < _info.tArea)
        {
            ToastManager.Instance.SetToast(string.Format(Localization.Get("contestenterlock"), Localization.Get("area" + _info.tArea)));

            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>() { { "tIndex", _info.tIndex } };

        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 9300, 9301, OnEnter, param, true, true, PopupType.YES_NO);
    }

    void OnEnter(string json, int ret)
    {
        if (ret == 1)
        {
            // Stage, contest index and mode are set before the scene load that follows, and a
            // client push is scheduled for the contest end time.
            StageManager.Instance.currentStageNumber = _info.tArea;

            StageManager.Instance.contestIdx = _info.tIndex;

            GameManager.gameMode = GameMode.CONTEST;

            AdbrixManager.Instance.SetClientPush(_info.endTime, Localization.Get("contestisended"), ClientPushEventIDs.CONTEST_END);

            UIManager.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_BATTLE, true);
        }
    }

    public void OnRewardBtn()
    {
        // An open contest opens the ranking popup for tIndex, and a closed one opens the reward
        // popup for eventType.
        if (isOpen)
        {
            ContestRankPopup.Create(_info.tIndex, _info.endTime, 10);
        }
        else
        {
            ContestRewardPopup.Create(4, _info.eventType);
        }
    }
}
