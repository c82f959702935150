/*
 * Builds and runs the boss-fight result screen. Create starts a static coroutine that loads the
 * prefab asynchronously, parents it under the battle UI and stores the component as the shared
 * Instance, which stays null until loading finishes and is cleared again when the object is
 * destroyed. SetResult hides the tag and star animations, records the caught fish in the fishbook,
 * fills the labels, sends a hidden-quest completion if one succeeded, and shows the body. SetTags,
 * SetNew, OnGraphEnd and OnFillGraph read the flags and star state that SetResult prepared, so
 * they must run after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossResult : MonoBehaviour
{
    public UIPlayTween newPlayer;

    public UIPlayTween[] starPlayer;
    public UIPlayTween bigPlayer;
    public UIPlayTween[] starInGraphPlayer;
    public UIPlayTween rarePlayer;
    public TweenPosition rareTween;
    public UIPlayTween recordPlayer;
    public TweenPosition recordTween;

    public UIPlayTween whiteOutPlayer;

    public Filler starGauge;
    public Transform starGaugeFocus;

    public FishListItem fishInfo;

    public UILabel battleTime;
    public FixedUILabel recordWeight;

    public UIScrollView rankerScroll;
    public UIGrid rankerGrid;

    public AssetLoadInfo rankerPrefab;

    public AudioClip sndClip;

    bool _bRecord;
    bool _bNew;
    /// <summary>
    /// One flag per gauge threshold (20%, 40%, 60%, 80%), so OnFillGraph plays each in-graph star
    /// only once; SetResult clears them for every new result.
    /// </summary>
    bool[] onStar = new bool[4];
    public bool isNew { get { return _bNew; } }

    byte processType;
    public bool hiddendone { get; private set; }

    public GameObject body;

    static BossResult instance;
    public static BossResult Instance { get { return instance; } }

    public static void Create()
    {
        // Load is static, so it runs on the CoroutineManager rather than on a component that does
        // not exist yet.
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load());
    }

    static IEnumerator Load()
    {
        // Prefab 로딩
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "ResultBoss");
        yield return ar;

        GameObject prefab = ar.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<BattleUI>.Instance.cachedGameObject, prefab);
        instance = go.GetComponent<BossResult>();

        NGUITools.SetLayer(go, (int)Layer.UI);
        // This runs after the whole tree is put on the UI layer, because NGUITools.SetLayer is
        // recursive and would otherwise overwrite the white-out's POPUP layer.
        NGUITools.SetLayer(instance.whiteOutPlayer.gameObject, (int)Layer.POPUP);
    }

    private void OnDestroy()
    {
        // Clears the static reference so Instance does not keep pointing at a destroyed object.
        instance = null;
    }
    public void SetResult()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBg(null);

        SingletonMonoBehaviour<BattleUI>.Instance.resultBack.SetActive(true);


        whiteOutPlayer.Play(true);

        for (int i = 0; i < onStar.Length; ++i)
        {
            onStar[i] = false;
        }

        newPlayer.gameObject.SetActive(false);

        for (int i = 0; i < starPlayer.Length; ++i)
        {
            starPlayer[i].gameObject.SetActive(false);
            // starInGraphPlayer uses the same counter, so it must have at least as many entries as
            // starPlayer.
            starInGraphPlayer[i].gameObject.SetActive(false);
        }
        bigPlayer.gameObject.SetActive(false);

        rarePlayer.gameObject.SetActive(false);
        recordPlayer.gameObject.SetActive(false);

        hiddendone = false;

        Collect.FishbookInfo recordInfo = new Collect.FishbookInfo();
        recordInfo.bestStar = SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Star;
        recordInfo.bestWeight = SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Weight;
        recordInfo.fishID = SingletonMonoBehaviour<Battle>.Instance.fd.attribute.fishID;
        recordInfo.getReward = 0;

        // 물고기 기록 체크해서 new, record 태그 표시
        int lastRecord = 0;
        // AddFishbook returns 0 for a first catch and a positive value for a new record; any other
        // value sets neither tag. lastRecord is filled through ref.
        int newRecord = Collect.Instance.AddFishbook(recordInfo, ref lastRecord);
        _bNew = newRecord == 0;
        _bRecord = newRecord > 0;

        // Weights are stored in hundredths: a stored 1250 shows as 12.5.
        recordWeight.text = (lastRecord * .01f);

        fishInfo.SetFish(SingletonMonoBehaviour<Battle>.Instance.fd.attribute);

        // battleTime is in seconds: 125 gives min 2 and sec 5, shown as 02.05.
        uint min = (uint)(SingletonMonoBehaviour<BattleUI>.Instance.battleTime / 60);
        uint sec = (uint)(SingletonMonoBehaviour<BattleUI>.Instance.battleTime % 60);
        battleTime.text = string.Format("{0:d2}.{1:d2}", min, sec);

        TopUserInfo.Instance.SetGuildInfo();
        TopUserInfo.Instance.cachedGameObject.SetActive(true);

        NGUITools.SetLayer(TopUserInfo.Instance.cachedGameObject, (int)Layer.UI);

        gameObject.SetActive(true);

        // The queue gets its completion callback before the optional hidden-quest request is
        // added, and it is sent only after that.
        NetworkManager.Instance.InitQueue(OnQuestCheckEnd);
        //퀘스트 체크
        
        if (Quest.Instance.SuccessHidden)
        {
            hiddendone = true;

            Dictionary<string, object> jArray = new Dictionary<string, object>
                {
                    {"questID", Quest.Instance.questInfo.hiddenQuestID }
                };

            
            NetworkManager.Instance.Enqueue(GameManager.GameIP, (int)NetworkManager.API.QUEST_Done, 1505, Quest.Instance.HiddenQuestDone, jArray);
        }
        
        NetworkManager.Instance.SendQueue();

        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(sndClip);

        StartCoroutine(SetFishLine());

        body.SetActive(true);
    }

    IEnumerator SetFishLine()
    {
        // Waits until the end of the frame before showing the fish again; the fishing line is
        // shown only for non-prize catches.
        yield return new WaitForEndOfFrame();
        if(!SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Prize)
            SingletonMonoBehaviour<FishLineRenderer>.Instance.vectorLine.vectorObject.SetActive(true);
        SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishBody.SetActive(true);
    }

    void OnQuestCheckEnd()
    {
        if (!hiddendone)
        {
        }
    }



    public void OnCheckBtn()
    {
        MainMenuUI.directUI = MainMenuUI.Tab.BOSS;
        SingletonMonoBehaviour<BattleUI>.Instance.castingReady.GuildExit();
    }

    public void SetTags()
    {
        // Shown tags are laid out left to right, each taking the next 100-unit slot and starting
        // 0.1 s later. Rare plus record puts rare at x 0 with no delay and record at x 100 after
        // 0.1 s; a record alone sits at x 0.
        float pos = 0;
        float delay = 0;
        if (SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Rare)
        {
            rareTween.to = new Vector3(pos, 0, 0);
            rarePlayer.DelayPlay(true, delay);
            pos += 100;
            delay += 0.1f;
        }

        if (_bRecord)
        {
            recordTween.to = new Vector3(pos, 0, 0);
            recordPlayer.DelayPlay(true, delay);
            pos += 100;
            delay += 0.1f;
        }
    }

    public void OnGraphEnd()
    {
        // One star animation plays per star earned, staggered by 0.1 s, so a 3-star fish plays
        // entries 0, 1 and 2 at 0, 0.1 and 0.2 s. A 5-star fish also plays the big effect after
        // 0.5 s. starPlayer needs as many entries as the highest star value.
        int star = SingletonMonoBehaviour<Battle>.Instance.fd.attribute.Star;
        for (int i = 0; i < star; ++i)
        {
            starPlayer[i].DelayPlay(true, i * 0.1f);
        }

        if (star == 5)
        {
            bigPlayer.DelayPlay(true, 0.5f);
        }
    }

    public void SetNew()
    {
        if (_bNew)
        {
            newPlayer.Play(true);
        }
    }

    public void OnFillGraph()
    {
        // Reads the sprite that raised the current NGUI callback, so this works only while
        // UIBasicSprite.current is set.
        float curFill = UIBasicSprite.current.fillAmount;

        // The focus marker follows the top of the fill: with height 200 and fill 0.5 it sits at y
        // -131.8 + 100 = -31.8.
        starGaugeFocus.localPosition = new Vector3(34, -131.8f + UIBasicSprite.current.height * curFill, 0);

        // Each 20% step lights the next in-graph star once; entry 0 of starInGraphPlayer is never
        // played here.
        if (curFill >= 0.20f && onStar[0] == false)
        {
            onStar[0] = true;
            starInGraphPlayer[1].Play(true);
        }

        if (curFill >= 0.40f && onStar[1] == false)
        {
            onStar[1] = true;
            starInGraphPlayer[2].Play(true);
        }

        if (curFill >= 0.60f && onStar[2] == false)
        {
            onStar[2] = true;
            starInGraphPlayer[3].Play(true);
        }

        if (curFill >= 0.80f && onStar[3] == false)
        {
            onStar[3] = true;
            starInGraphPlayer[4].Play(true);
        }
    }
}
