/*
 * Lobby screen singleton that holds the menu red-dot objects and hides them all on Awake. On
 * enable it opens a UI queued in the static openUIName with its two parameters, clears the name,
 * then connects chat. On resume it returns to the entry scene if the platform's local social user
 * is not authenticated. GoBattle asks the server to enter the current stage. OnEnterFishing then
 * loads the battle, or it sets the map-select page and pops back to the main UI to show the
 * next-map popup.
 */
using System.Collections.Generic;

using UnityEngine;
using static PvP;

public class LobbyUI : SingletonMonoBehaviour<LobbyUI> {
    #region static
	/// <summary>
	/// Set before the lobby is enabled. OnEnable clears only openUIName after use, so the UI opens
	/// once while param1 and param2 keep their values.
	/// </summary>
	public static string openUIName;
	public static string param1;
	public static string param2;
    #endregion
    #region public
	public GameObject invenReddot;
	public GameObject shopReddot;
	public GameObject aquaReddot;
	public GameObject gotchaReddot;
	public GameObject questReddot;
	public GameObject mapSelectReddot;
	public GameObject pvpSelectReddot;
	public GameObject pvpTeamReddot;
    public GameObject pvpRankReddot;
	public GameObject contestSelectReddot;
	public GameObject contestResultReddot;
	public GameObject menuReddot;
    public GameObject mailReddot;

    public GameObject dailyQuestReddot;

    #endregion

    #region property
	public static bool OnDailyQuestDot {
		get;
		set;
	}
    #endregion

    #region override function

    protected override void Awake() {
        base.Awake();
		invenReddot.SetActive (false);
		shopReddot.SetActive (false);
		aquaReddot.SetActive (false);
		gotchaReddot.SetActive (false);
		questReddot.SetActive (false);
		mapSelectReddot.SetActive (false);
		pvpSelectReddot.SetActive (false);
		pvpTeamReddot.SetActive (false);
        pvpRankReddot.SetActive(false);
		contestResultReddot.SetActive (false);
		contestSelectReddot.SetActive (false);
        menuReddot.SetActive (false);
        mailReddot.SetActive(false);

        dailyQuestReddot.SetActive(false);
    }

    void OnApplicationPause (bool pause) {
        if (!pause) {
            if (!Social.localUser.authenticated) {
                GameManager.ClearUserAccountData();
                UIManager.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY);
            }
           
        }
    }

	void OnEnable () {
		if (!string.IsNullOrEmpty (LobbyUI.openUIName)) {
			UIManager.Instance.OpenStackableUI (LobbyUI.openUIName, LobbyUI.param1, LobbyUI.param2);
			LobbyUI.openUIName = string.Empty;
		}

        if (Chat.Instance != null) Chat.Instance.Connect();
	}
    #endregion
	public void GoBattle () {
        Dictionary<string, object> dic = new Dictionary<string, object> ();
		dic.Add ("areaID", Singleton<StageManager>.Instance.currentStageNumber);
		
		NetworkManager.Instance.SendWithDictionary (GameManager.GameIP, 11002, 1204, OnEnterFishing, dic, true, true, PopupType.YES_NO);
	}

    void OnEnterFishing (string json, int ret) {
        //1: 입장성공, 2:입장실패
        if (ret == 1) {
            GameManager.gameMode = GameMode.PVE;

            Dictionary<string, object> dic = MUtil.GetDictionaryByJson(json);
            // Stored before the scene change so the battle can read the casting energy cost.
            Singleton<StageManager>.Instance.castingEnergy = MUtil.SafeGetValue<byte>(dic, "castingEnergy");

            UIManager.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_BATTLE);
        } else if (ret == 2) {

            // The page index is LicenseID minus one, e.g. license 1 opens page 0.
            MapSelectUI.openPage = (byte)Singleton<UserData>.Instance.LicenseID - 1;
            MainMenuUI.nextPage = MainMenuUI.Page.SINGLE;
            MainMenuUI.directUI = MainMenuUI.Tab.MAP_SELECT;

            // OpenNextMap runs after the stack is popped back to the main UI.
            UIManager.PopStackableTo(StackableUI.mainUI, OpenNextMap);
        }
    }

    private void OpenNextMap() {
        MapOpenPopup.Create(Quest.Instance.MaxSubAreaID);
    }
}
