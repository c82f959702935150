/*
 * Asks the player to feed an aquarium fish, showing its before and after stats, the energy cost
 * and the grow time. Init fills the two list items and takes the cost and time from GameManager
 * according to the fish's class. OnConfirmButton checks energy locally and sends the tank index.
 * OnFeed writes the server's energy and grow data back into the stored AquaFishData and asks the
 * aquarium views to refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeedPopup : DisappearPopupUI
{
    public FishListItem preFish;
    public FishListItem afterFish;
    public FixedUILabel charge;
    public UISprite fishIcon;
    public UISprite iconFrm;

    public Color rareColor;
    public Color bigColor; 
    public Color normalColor;

    public UIPlayTween openTween;
    public UILabel feedTimeLb;

    AquaFishData _data;
    uint _chargeAmount;
    uint _feedTime;

    public void Init(AquaFishData fish)
    {
        _data = fish;

        string name = ServerFishData.GetFishName(fish.fishID);

        preFish.FishName = name;
        preFish.Star = fish.preStar;
        preFish.weight.textFormat = !ConfigUI.FeetOn ? "{0:n2}cm" : "{0:n2}ft";
        preFish.Weight = fish.preWeight;
        preFish.Price = fish.prePrice;
        preFish.Rare = fish.Rare;
        preFish.Wild = fish.Wild;

        afterFish.Star = fish.afterStar;
        afterFish.weight.textFormat = !ConfigUI.FeetOn ? "{0:n2}cm" : "{0:n2}ft";
        afterFish.Weight = fish.afterWeight;
        afterFish.Price = fish.afterPrice;
        afterFish.PriceIcon = fish.afterPriceType;

        // Free aspect lets MakePixelPerfect size the icon to its sprite. Locking the aspect on
        // width and then setting the width to 40 scales the height to keep that sprite's shape.
        afterFish.priceIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        afterFish.priceIcon.MakePixelPerfect();
        afterFish.priceIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        afterFish.priceIcon.width = 40;

        // Rare is tested before Wild, so a fish that is both uses the rare values. The cast binds
        // before the division, making it an integer divide: a grow time of 150 shows as 2.
        if (fish.Rare)
        {
            _feedTime = (uint)GameManager.rareGrowTime / 60;
            _chargeAmount = (uint)GameManager.rareGrowEnergy;
        }
        else if (fish.Wild)
        {
            _feedTime = (uint)GameManager.wildGrowTime / 60;
            _chargeAmount = (uint)GameManager.wildGrowEnergy;
        }
        else
        {
            _feedTime = (uint)GameManager.normalGrowTime / 60;
            _chargeAmount = (uint)GameManager.normalGrowEnergy;
        }

        charge.text = _chargeAmount;
        feedTimeLb.text = _feedTime + Localization.Get("hours");

        fishIcon.spriteName = ServerFishData.GetFishIconSpritename(fish.fishID, fish.Rare);

        // A fish that is both rare and big gets a white gradient frame. Otherwise one flat color
        // is chosen, with rare taking priority over big.
        if (fish.Rare && fish.Big)
        {
            iconFrm.applyGradient = true;
            iconFrm.color = Color.white;
        }
        else if (fish.Rare)
        {
            iconFrm.applyGradient = false;
            iconFrm.color = rareColor;
        }
        else if (fish.Big)
        {
            iconFrm.applyGradient = false;
            iconFrm.color = bigColor;
        }
        else
        {
            iconFrm.applyGradient = false;
            iconFrm.color = normalColor;
        }

        Open();
    }

    void OnEnable()
    {
        openTween.Play(true);
    }

    public void OnConfirmButton()
    {
        if (Singleton<UserData>.Instance.Energy < _chargeAmount)
        {
            Shop.ShowAskEnergyShopPopup();
        }
        else
        {
            Dictionary<string, object> sendDic = new Dictionary<string, object>() {
				{ "fishtankIDX", _data.fishtankIDX }
			};

            SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(
                GameManager.GameIP, 11004, 1405, OnFeed, sendDic);
        }
    }

    /// <summary>
    /// Back runs before the data update. Because Back is overridden, a success while the tank is in
    /// set mode only leaves set mode and keeps this popup. ret 3 shows the energy shop prompt.
    /// </summary>
    void OnFeed(string json, int ret)
    {
        if (ret == 1)
        {
            Back();
            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            Singleton<UserData>.Instance.Energy = MUtil.SafeGetValue<ushort>(dic, "energy");
            Singleton<UserData>.Instance.energyTime = MUtil.SafeGetValue<long>(dic, "energyTime");
            
            _data.growState = MUtil.SafeGetValue<byte>(dic, "growState");
            _data.growEndTime = MUtil.SafeGetValue<long>(dic, "growEndTime");
            _data.bonus1Time = MUtil.SafeGetValue<long>(dic, "bonus1Time");
            _data.bonus1SortID = MUtil.SafeGetValue<byte>(dic, "bonus1SortID");
            _data.bonus1Amount = MUtil.SafeGetValue<uint>(dic, "bonus1Amount");
            _data.bonus2Time = MUtil.SafeGetValue<long>(dic, "bonus2Time");
            _data.bonus2SortID = MUtil.SafeGetValue<byte>(dic, "bonus2SortID");
            _data.bonus2Amount = MUtil.SafeGetValue<uint>(dic, "bonus2Amount");

            Aquarium.Instance.detailPopup.ResetInfo();

            Aquarium.Instance.inTank.RefreshListItem();
        }
        else if (ret == 3) { Shop.ShowAskEnergyShopPopup();}
    }

    /// <summary>
    /// While the tank is in set mode, the back action leaves that mode instead of closing the
    /// popup.
    /// </summary>
    public override void Back()
    {
        if (Aquarium.Instance.inTank.setMode)
        {
            Aquarium.Instance.inTank.UnsetMode();
        }
        else
        {
            base.Back();
        }
    }
}
