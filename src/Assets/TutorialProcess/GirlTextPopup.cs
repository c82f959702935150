/*
 * Shows a list of localized text keys one at a time in a popup that types each line out with a
 * typewriter effect. Create starts a coroutine that loads either the mini or the big prefab
 * asynchronously, parents it under the TimerManager object and calls Init. Init sets the static
 * instance, stores the keys and shows the first one through Next. Each later Next call, from the
 * back key or from outside, shows the following key, and the call after the last key destroys the
 * popup and runs the close callback. The focus methods highlight a BoxCollider and forward one
 * touch to a waiting target.
 */
using System.Collections;
using UnityEngine;

public class GirlTextPopup : CachedMonoBehaviour
{
    public UILabel text;
    public TypewriterEffect typewriter;
    public GameObject body;
    public Transform girlbody;
    public GameObject nextTabPoint;

    public Transform focusItemSpot;
    public UISprite focusItemFocus;
    public UIButton focusItemBtn;
    public Transform focusItemPoint;

    /// <summary>
    /// Set in Init and cleared in OnDestroy, so it is null before the async load finishes and after
    /// the popup is destroyed.
    /// </summary>
    private static GirlTextPopup instance;
    private bool bMini;
    private System.Action onClose;
    private bool endText;
    /// <summary>
    /// Keys shown in order; currentIdx is the index of the next key Next will show, not of the one
    /// on screen.
    /// </summary>
    private string[] strkeys;
    private int currentIdx;
    private string _text;

    private GameObject waitTarget;

    public static GirlTextPopup Instance
    {
        get { return instance; }
    }

    public string Text
    {
        set
        {
            // A key equal to the one already shown is ignored, so with keys {"a","a"} the second
            // Next leaves the text and typing state as they are.
            if (value.Equals(_text))
            {
                return;
            }
            _text = value;
            text.text = Localization.Get(value);
            // endText is true while the typewriter resets, so an OnEndText call during the reset
            // returns early and does not show the next-tab point.
            endText = true;
            typewriter.ResetToBeginning();
            endText = false;
        }
    }

    /// <summary>
    /// A single key goes to the params overload as a one-element array.
    /// </summary>
    public static void Create(string strkey, bool mini = true, System.Action onClose = null)
    {
        Create(mini, onClose, strkey);
    }

    public static void Create(bool mini, System.Action onClose = null, params string[] texts)
    {
        SingletonMonoBehaviour<CoroutineManager>.Instance.SetCoroutine(Load(texts, mini, onClose));
    }

    private static IEnumerator Load(string[] key, bool mini, System.Action onclose)
    {
        // The mini flag chooses the prefab, and Load also copies it to bMini.
        string pname = mini ? "GirlTextMini" : "GirlTextBig";
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", pname);
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
        GameObject go = NGUITools.AddChild(SingletonMonoBehaviour<TimerManager>.Instance.cachedGameObject, prefab);
        GirlTextPopup tp = go.GetComponent<GirlTextPopup>();
        // bMini must be set before Init, because Init calls UnFocus, which reads it.
        tp.bMini = mini;
        tp.Init(onclose, key);
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        instance = null;
    }

    public void SetFocus(BoxCollider box)
    {
        focusItemPoint.gameObject.SetActive(false);

        // The highlight is the collider size divided by 2.45 and truncated, so a 245 by 98 box
        // gives a 100 by 40 sprite.
        focusItemFocus.width = (int)(box.size.x / 2.45f);
        focusItemFocus.height = (int)(box.size.y / 2.45f);
        NGUITools.UpdateWidgetCollider(focusItemFocus.cachedGameObject);

        focusItemFocus.cachedTransform.position = box.bounds.center;

        focusItemFocus.cachedGameObject.SetActive(true);

        focusItemPoint.position = box.bounds.center;
        // Clears the button's handlers; touches on the focus are handled through WaitTouch and
        // OnWaitTouch instead.
        focusItemBtn.onClick.RemoveAllListeners();
    }

    public void WaitTouch(GameObject target)
    {
        // Stores the object that the next OnWaitTouch will click.
        waitTarget = target;
        focusItemPoint.gameObject.SetActive(true);
    }

    public void OnWaitTouch()
    {
        if (waitTarget != null)
        {
            // Clears UIButton.current before sending OnClick to the target and its children. The
            // target is then cleared, so each WaitTouch forwards only one click.
            UIButton.current = null;
            waitTarget.BroadcastMessage("OnClick");
            waitTarget = null;
        }


        // The tutorial is told to move on even when no target was waiting.
        TutorialProcess.Instance.WaitTouchNext();
    }

    public void UnFocus()
    {
        // Only the big layout hides the focus highlight and pointer here; in the mini layout they
        // keep their current state.
        if (!bMini)
        {
            focusItemFocus.cachedGameObject.SetActive(false);
            focusItemPoint.gameObject.SetActive(false);
        }
    }

    void Init(System.Action onclose,params string[] strkeys)
    {
        // Hides the shared loading indicator and the next-tab marker before the first text
        // appears.
        SingletonMonoBehaviour<UIManager>.Instance.simpleLoad.SetActive(false);
        nextTabPoint.SetActive(false);
        onClose = onclose;
        instance = this;
        this.strkeys = strkeys;
        currentIdx = 0;

        UnFocus();
        // With an empty key array, this first Next closes the popup right away and runs onClose.
        Next();
    }

    public void OnEndText()
    {
        if (endText)
        {
            return;
        }
        // Runs only once per text. A second call does nothing until the Text setter clears endText
        // again.
        endText = true;
        nextTabPoint.SetActive(true);
    }

    public void OnBackKey()
    {
        // Without a tutorial the popup moves to its own next key. With one, the tutorial decides
        // via OnNext. In both cases, text still typing is finished first.
        if (TutorialProcess.Instance == null)
        {
            if (endText)
            {
                Next();
            }
            else
            {
                typewriter.Finish();
            }
        }
        else if (endText)
        {
            TutorialProcess.Instance.OnNext();
        }
        else
        {
            typewriter.Finish();
        }
    }

    public void Next()
    {
        // With three keys, the first three calls show keys 0 to 2 and the fourth call closes the
        // popup.
        if (currentIdx == strkeys.Length)
        {
            // Unity defers Destroy to the end of the frame, so onClose runs while the object still
            // exists.
            GameObject.Destroy(cachedGameObject);
            if (onClose != null)
            {
                onClose();
            }
        }
        else
        {
            Text = strkeys[currentIdx++];
        }
    }
}
