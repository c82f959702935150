/*
 * Shows one guild buff from its JSON: level, experience bar, name, icon and option values. Create
 * loads the prefab asynchronously under the PopupManager object, and Init then fills it and opens
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildEffectPopup : DisappearPopupUI {

    public GameObject[] icons;
    public GameObject[] lvIcons;
    public FixedUILabel effectLv;
    public UIProgressBar expProgress;
    public FixedUILabel expLb;
    public GuildOption options;
    public UILabel effectNameLb;

    public static void Create( string json )
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine( Load( json ) );
    }

    static IEnumerator Load( string json )
    {
        var ar = AssetManager.LoadPrefabAsync( "uiprefab", "GuildEffectPopup" );
        yield return ar;

        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild( SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, prefab );
        go.GetComponent<GuildEffectPopup>().Init( json );
    }

    void Init( string json )
    {
        GuildSetupInfo.GuildBuffInfo bi = JsonUtility.FromJson<GuildSetupInfo.GuildBuffInfo>( json );

        effectLv.text = bi.bLv;
        // Both values are cast to float before dividing, so the bar gets a fraction: 30 of 120
        // gives 0.25 rather than the integer 0.
        expProgress.value = ( float )bi.bExp / ( float )bi.bNextExp;
        expLb.SetText( bi.bExp, bi.bNextExp );
        effectNameLb.text = Localization.Get( Guild.buffNames[bi.bType] );

        // bType indexes icons, lvIcons and Guild.buffNames alike, so all three must share one
        // order; only the matching icons are switched on.
        icons[bi.bType].SetActive( true );
        lvIcons[bi.bType].SetActive( true );
        options.SetOption( bi.bType, bi.bLv );

        Open();
    }
}
