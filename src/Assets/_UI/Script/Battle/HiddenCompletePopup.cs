/*
 * Shows the popup for a completed hidden mission. Create starts a coroutine that loads the prefab
 * asynchronously, adds it under the popup root and then calls Init. Init reports a retention
 * event, sets every quest item to disabled, adds a back handler and opens the popup.
 */
using System.Collections;
using UnityEngine;

public class HiddenCompletePopup : PopupUI
{
    public HiddenQuestListItem[] quests;

    public void Init()
    {
        AdbrixManager.Instance.Retention("mission", "hiddenMission");

        for (int i = 0; i < quests.Length; ++i)
        {
            quests[i].SetDisable();
        }

        this.onBack.AddListener(
            ()=>{
                // When the popup closes in guild mode with no guild casts left, the boss coin
                // popup follows.
                if(GameManager.gameMode == GameMode.GUILD && StageManager.Instance.guildCastingCount == 0)
                {
                    GetBossCoinPopup.Create();
                }
            }
        );

        Open(0);
    }

    public static void Create()
    {
        CoroutineManager.Instance.SetCoroutine( Load() );
    }

    static IEnumerator Load()
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync( "uiprefab", "HiddenCompletePopup" );

        yield return ar;

        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
        go.GetComponent<HiddenCompletePopup>().Init();
    }
}
