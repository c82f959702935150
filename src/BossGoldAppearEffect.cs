/*
 * Plays the boss-or-gold appearance effect that leads into the result popup. Create loads the
 * prefab matching tosstype, and Init stores the type and amount and exposes the instance through
 * Instance. OnEndEffect hands both to BossCoinResultPopup.
 */
using System.Collections;
using UnityEngine;

public class BossGoldAppearEffect : MonoBehaviour
{
    /// <summary>
    /// Set only by Init and cleared in OnDestroy, so it is null before the prefab is set up and
    /// after it is destroyed.
    /// </summary>
    private static BossGoldAppearEffect instance;
    public static BossGoldAppearEffect Instance
    {
        get { return instance; }
    }

    public AudioClip coinsnd;
    public AudioClip bosssnd;

    public static void Create(byte tosstype, uint amount)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(tosstype, amount));
    }

    private static IEnumerator Load(byte tosstype, uint amount) 
    {
        GameObject prefab = null;
        // Only a tosstype of 1 loads the boss prefab; every other value loads the gold prefab.
        if (tosstype == 1) // boss
        {
            AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "BossAppearEffect");
            yield return ar;
            prefab = ar.asset as GameObject;
        }
        else // gold
        {
            AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "BossGoldAppearEffect");
            yield return ar;
            prefab = ar.asset as GameObject;
        }
        

        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
        go.GetComponent<BossGoldAppearEffect>().Init(tosstype, amount);
    }

    private byte tosstype;
    private uint amount;

    void Init(byte tosstype, uint amount)
    {
        this.tosstype = tosstype;
        this.amount = amount;
        instance = this;
        gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void PlayCoinClip()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(coinsnd);
    }

    /// <summary>
    /// Plays the boss sound only for type 1, releases UIManager's key block, and passes this
    /// GameObject to the popup, which destroys it on Back.
    /// </summary>
    public void OnEndEffect()
    {
        if (tosstype == 1)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(bosssnd);
        }
        UIManager.Instance.keyBlock = false;
        BossCoinResultPopup.Create(tosstype, amount, gameObject);
        
    }
}
