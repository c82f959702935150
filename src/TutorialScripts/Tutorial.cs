/*
 * Tracks per-tutorial completion against the server. CheckTutorialState requests the state and
 * stores the parsed byte array. SendTutorialDone reports one tutorial by its TutoList ordinal and
 * marks that byte as 1 on success.
 */
using UnityEngine;

public class Tutorial : Singleton<Tutorial> {
	
	[System.Serializable]
	private class TutorialState {
		public byte[] data;
	}
	
	private int _currenttutorial;
	
	private TutorialState serverState;
	
	public bool DoneTutorial (TutoList tnum) {
		// Reports every tutorial as done whatever tnum is.
		return true;
	}
	
	
	public void CheckTutorialState () {
		NetworkManager.Instance.SendOnlyHeader(GameManager.GameIP, 11001, 1111, OnTutorialState, true, true, PopupType.YES_NO);
	}
	
	public void OnTutorialState (string json, int ret) {
		if (ret == 1) {
			serverState = JsonUtility.FromJson<TutorialState>(json);
		}
	}
	
	public void SendTutorialDone (string tuto) {
		// Parses the name into its enum ordinal; for example, CraftTuto becomes 2. Enum.Parse
		// throws on an unknown name.
		_currenttutorial = (int)(TutoList)System.Enum.Parse(typeof(TutoList), tuto);
		
		System.Collections.Generic.Dictionary<string, object> dictio = new System.Collections.Generic.Dictionary<string, object>() {
			{"tutorialNum", _currenttutorial},
		};
		
		NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11001, 1112, OnDoneTutorial, dictio, true, true, PopupType.OK);
		
	}
	
	private void OnDoneTutorial (string json, int ret) {
		if (ret == 1) {
			// Expects an earlier successful CheckTutorialState, so that serverState and its data
			// cover this index.
			serverState.data[_currenttutorial] = 1;
		}
	}
	
	public enum TutoList {
		InvenTuto,
		GotchaTuto,
		CraftTuto,
		CraftCompleteTuto,
		GuildTuto,
		PvPTuto,
		PvPTankTuto,
		ContestTuto
	}
}
