/*
 * Announces a newly gained fish profile. Create loads the prefab asynchronously, adds it under the
 * popup root and calls Init. Init sets the fish icon and the bracketed, localized name from fid,
 * and adds a back handler that opens the boss coin popup in guild mode when no guild casts remain.
 * OnEnable replays the popup tween each time the popup is shown.
 */
using System.Collections;
using UnityEngine;

public class GetProfilePopup : DisappearPopupUI
{
    public UISprite fishIcon;
    public UILabel fishName;
    public UIPlayTween player;

    public static void Create(uint fid)
    {
        CoroutineManager.Instance.SetCoroutine(Load(fid));
    }

    static IEnumerator Load(uint fid)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "GetProfilePopup");

        yield return ar;

        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
        go.GetComponent<GetProfilePopup>().Init(fid);
    }

    void Init(uint fid)
    {
        fishIcon.spriteName = "fish_ico_" + GameObjectUtil.GetDecimalStringThree(fid);
        fishName.text = "[" + Localization.Get("fishname" + fid) + "]";

        this.onBack.AddListener(
            ()=>{
                if(GameManager.gameMode == GameMode.GUILD && StageManager.Instance.guildCastingCount == 0)
                {
                    GetBossCoinPopup.Create();
                }
            }
        );

        Open(2);
    }

    void OnEnable()
    {
        this.player.Play(true);
    }
}
