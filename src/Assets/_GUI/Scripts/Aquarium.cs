/// Aquarium(tank,내부어항) : server-total-data
/// fishtank : data to show inside a tank(server-individual-data)
/// fish : fish-data (server-individual-datas)
/// 

using UnityEngine;
using System;

/// <summary>
/// Screen hosting the tank list, one tank's contents and the fish and feed popups. It records
/// whether it was opened from the lobby or from a battle, and whether the list or a tank is
/// showing. OnTop and Back are routed by these two values.
/// </summary>
public class Aquarium : StackableUI
{
    public enum AquariumMode { VIEW, ADMIN }
    public AquaListUI tankList;
    public InTankUI inTank;
    public FishDetailPopup detailPopup;
    public FeedPopup feedPopup;

    /// <summary>
    /// Shared aquarium data read by this and other UI classes. It is replaced as a whole by
    /// SetServerAqua and stays null until a successful response arrives.
    /// </summary>
    public static ServerAquariumInfo serverAqua { get; private set; }

    /// <summary>
    /// Set in Init and cleared in OnDestroy, so Instance is null whenever no aquarium screen
    /// exists.
    /// </summary>
    private static Aquarium instance;
    public static Aquarium Instance
    {
        get
        {
            return instance;
        }
    }

    public static void SetServerAqua(string json, int ret)
    {
        // Only 1 replaces the data; any other code keeps the previous data. Fish are sorted by
        // tank index after parsing, which fixes the order GetRankFish and the tank views see.
        if (ret == 1)
        {
            serverAqua = JsonUtility.FromJson<ServerAquariumInfo>(json);
            if (serverAqua.fishData != null)
            {
                serverAqua.fishData.Sort(FishSelectWrapContent.SortFishByFishtankIDX);
            }
        }
    }

    private enum AquariumDepth
    {
        LIST,
        TANK
    }

    private enum AquariumType
    {
        ON_LOBBY,
        ON_BATTLE
    }

    private AquariumType currentType;
    private AquariumDepth currentDepth;

    public void Init()
    {
        instance = this;

        if (UIManager.Instance.onLobby)
        {
            currentType = AquariumType.ON_LOBBY;
            currentDepth = AquariumDepth.LIST;

            tankList.Open();
        }
        else if (UIManager.Instance.onBattle)
        {
            currentType = AquariumType.ON_BATTLE;

            // In battle the tank comes from the stage number rounded down to hundreds: stage 347
            // opens tank 300. currentDepth is left unset here because the battle branches of OnTop
            // and Back do not read it.
            OpenTank((int)(Singleton<StageManager>.Instance.currentStageNumber / 100) * 100);
        }

        Open();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        instance = null;
    }

    private void BackToList()
    {
        inTank.Back();
        detailPopup.Back();

        // Puts the top user info bar back on layer 5, Unity's built-in UI layer.
        NGUITools.SetLayer(TopUserInfo.Instance.cachedGameObject, 5);

        tankList.Open();
        currentDepth = AquariumDepth.LIST;
    }

    public void OpenTank(int tanknumber)
    {
        tankList.cachedGameObject.SetActive(false);
        currentDepth = AquariumDepth.TANK;
        inTank.Init(serverAqua, tanknumber);
    }

    public override void OnTop()
    {
        base.OnTop();

        if (currentType == AquariumType.ON_BATTLE)
        {
            inTank.OnTop();
        }
        else if (currentType == AquariumType.ON_LOBBY)
        {
            if (currentDepth == AquariumDepth.LIST)
            {
                tankList.OnTop();
            }
            else if (currentDepth == AquariumDepth.TANK)
            {
                inTank.OnTop();
            }
        }
    }

    public override void OnBottom(bool fullscreen)
    {
        base.OnBottom(fullscreen);
        inTank.OnBottom();
    }

    /// <summary>
    /// If the tank is in set mode, Back only leaves that mode. In battle it otherwise closes the
    /// detail popup and then the whole screen. In a lobby tank it returns to the list without
    /// closing. From the lobby list it closes the screen.
    /// </summary>
    public override void Back()
    {
        if (currentType == AquariumType.ON_BATTLE)
        {
            if (inTank.setMode)
            {
                inTank.UnsetMode();
                return;
            }
            else
            {
                detailPopup.Back();
            }
        }
        else if (currentType == AquariumType.ON_LOBBY && currentDepth == AquariumDepth.TANK)
        {
            if (inTank.setMode)
            {
                inTank.UnsetMode();
                return;
            }
            else
            {
                BackToList();
            }

            return;
        }

        base.Back();
    }

    public static bool IsFull(int areanum)
    {
        return serverAqua.IsFull(areanum);
    }

    public static bool CheckExpandPrice(int areaNum, byte lv, ref byte sortid, ref uint amount)
    {
        FishtankStoreGoods info = Shop.GetFishtankExpandInfo(areaNum, lv);

        // sortid and amount are filled from the shop info even when the user can't afford the
        // expansion. The return value says whether the user can pay.
        amount = info.payAmount;
        sortid = info.paySortID;

        return Singleton<UserData>.Instance.CheckCharge((SortID)info.paySortID, amount);
    }
}
