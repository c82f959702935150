/*
 * Shows one fish-book entry. SetFish stores the fish, paints its license badge and calls
 * RefreshItem. RefreshItem looks up the player's record and switches the row between the
 * not-caught look and the caught look, which shows best weight, appearance colors and a reward
 * button. OnGetBtn claims the entry's reward, and OnReward updates currency, the button and the
 * red-dot state. A click stores the fish ID in the static selectedFishbook before the base click
 * runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectListItem : ListItem
{
    public UISprite fishIcon = null;
    public GameObject empty = null;
    public GameObject best = null;
    public UILabel fishName = null;
    public FixedUILabel bestWeight = null;
    public UISprite psaFrm = null;
    public UISprite miniIcon;

    public UILabel licenseLb;
    public UISprite license;

    public GameObject getBtn = null;
    public UISprite rarefrm = null;
    public UILabel rareLb = null;
    public UISprite normfrm = null;
    public UILabel normLb = null;
    
    /// <summary>
    /// Null when the player has no record for this fish; it is looked up again on every
    /// RefreshItem.
    /// </summary>
    Collect.FishbookInfo fishbook = null;

    public static uint selectedFishbook = 0;

    ServerFishData _fish = null;

    /// <summary>
    /// Indexed by boss flag: 0 for a boss value of 0, and 1 for any nonzero value.
    /// </summary>
    static string[] icon_name = { "ico_fish", "ico_a_boss" };

    public void SetFish(ServerFishData fish, byte licenseid)
    {
        _fish = fish;
        
        licenseLb.text = licenseid.ToString();
        
        // licenseid must be at least 1 because the color tables are indexed from 0, e.g. license 3
        // uses entry 2.
        license.gradientTop = UIManager.Instance.licenseTopColors[licenseid - 1];
        license.gradientBottom = UIManager.Instance.licenseBtColors[licenseid - 1];

        RefreshItem();
    }
    
    public void OnGetBtn()
    {
        uint fishID = _fish.fishID;

        Dictionary<string, object> param = new Dictionary<string, object>() { { "fishID", fishID} };

        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1321, OnReward, param, true, true, PopupType.YES_NO);
    }

    void OnReward(string json, int ret)
    {
        // Codes 1 and 2 both mark the reward as taken (getReward 2) and read the new gold and
        // jewel totals.
        if (ret == 1 || ret == 2)
        {
            fishbook.getReward = 2;

            Dictionary<string, object> resultDic = MUtil.GetDictionaryByJson(json);

            UserData.Instance.Gold = MUtil.SafeGetValue<ulong>(resultDic, "userGold");
            UserData.Instance.Jewel = MUtil.SafeGetValue<ulong>(resultDic, "userJewel");

            getBtn.SetActive(false);   

            CollectUI.Instance.SetReddot();
            Collect.Instance.NewCollect = Collect.Instance.fishbooklist.Reward;
        }
        else if (ret == 3) // 이미 보상을 수령했습니다.
        {
            getBtn.SetActive(false);
        }
    }

    public override void RefreshItem()
    {
        // Wild fish are looked up with appearance 2 and the rest with 0.
        fishbook = Collect.Instance.fishbooklist.GetFishbook(_fish.fishID, _fish.isWild ? 2u : 0u);

        fishIcon.spriteName = ServerFishData.GetFishIconSpritename(_fish.fishID);
        
        fishName.text = _fish.FishName;
        miniIcon.spriteName = icon_name[_fish.boss == 0 ? 0 : 1];
        normfrm.cachedGameObject.SetActive(_fish.boss == 0);

        if (fishbook == null)
        {
            empty.SetActive(true);
            best.SetActive(false);
            normfrm.color = UIManager.Instance.disableColor;
            normLb.color = UIManager.Instance.disableColor;
            rarefrm.color = UIManager.Instance.disableColor;
            rareLb.color = UIManager.Instance.disableColor;
            psaFrm.color = Color.white;
            fishIcon.color = Color.black;
            getBtn.SetActive(false);
        }
        else
        {
            empty.SetActive(false);
            best.SetActive(true);
            // The stored best weight goes through Fish.GetFeet or Fish.GetWeight, depending on
            // ConfigUI.FeetOn, and is then scaled by 0.01 for display.
            if(ConfigUI.FeetOn)
                bestWeight.text = Fish.GetFeet(fishbook.bestWeight) * 0.01f;
            else
                bestWeight.text = Fish.GetWeight(fishbook.bestWeight) * 0.01f;

            // appearID 1 lights the rare frame and label and dims the normal ones. psaFrm takes
            // the rare color for 1, the normal color for 0 and white otherwise.
            normfrm.color = fishbook.appearID == 1 ? UIManager.Instance.disableColor : Color.white;
            normLb.color = fishbook.appearID == 1 ? UIManager.Instance.disableColor : Color.white;
            rarefrm.color = fishbook.appearID == 1 ? UIManager.Instance.rareColor : UIManager.Instance.disableColor;
            rareLb.color = fishbook.appearID == 1 ? UIManager.Instance.rareColor : UIManager.Instance.disableColor;
            psaFrm.color = fishbook.appearID == 1 ? UIManager.Instance.rareColor : 
                fishbook.appearID == 0 ? UIManager.Instance.normalColor : Color.white;
            fishIcon.color = Color.white;
            // The button shows only while getReward is 1, and OnReward sets that to 2 after a
            // claim.
            getBtn.SetActive(fishbook.getReward == 1);
        }
    }

    protected override void OnClick()
    {
        selectedFishbook = _fish.fishID;

        base.OnClick();
    }
}
