/*
 * Shows two kinds of NGUI toast message. Top toasts play one at a time through a UIPlayTween and
 * hide after two seconds or when the next button is pressed; the next queued message is pulled
 * when the hide animation ends. Bottom toasts are pooled ToastElement objects, limited to one
 * every 500 ms. Messages that arrive sooner wait in a queue drained by one coroutine per message.
 * The SortID overload builds a localized message from the item kind and id, then joins the bottom
 * path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToastManager : SingletonMonoBehaviour<ToastManager>
{
    /// <summary>
    /// Pool of bottom toast elements. Element 0 is the template that is cloned when every element
    /// is active, so the list must hold at least one.
    /// </summary>
    public List<ToastElement> toasts;

    //Bottom Toast
    private int toastidx = 0;
    /// <summary>
    /// Earliest UTC millisecond time at which the next bottom toast may show.
    /// </summary>
    private long lastToastTime;

    Queue<string> mentq = new Queue<string>();


    //===========================================================================
    //                              Top Toast
    //===========================================================================
    public UIPlayTween topToastPlayer;
    public UISprite topToastIcon;
    public UILabel topToastLb;
    public UIButton topToastNextBtn;
    public AudioClip topToastClip;

    private struct TopToast
    {
        public int type;
        public string ment;
    }

    private Queue<TopToast> toptoasts = new Queue<TopToast>();

    public void SetTopToast(int ttype, string ment)
    {
        // An active tween object means a top toast is on screen, so the message waits in the
        // queue. Its type travels with it, but the shown text uses only ment.
        if (topToastPlayer.gameObject.activeSelf)
        {
            TopToast tt = new TopToast();
            tt.type = ttype;
            tt.ment = ment;

            toptoasts.Enqueue(tt);
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(topToastClip);
            topToastLb.text = ment;
            topToastPlayer.Play(true);
            // Starts the hide after two seconds unless OnTopToastNextBtn cancels this and hides at
            // once.
            Invoke("ToggleTopToast", 2f);
        }
    }

    private void ToggleTopToast()
    {
        topToastNextBtn.isEnabled = false;
        topToastPlayer.Play(false);
    }

    public void OnTopToastEnd()
    {
        // nowDirection false means the hide animation just finished. Deactivating the object
        // before replaying lets the recursive SetTopToast take its show branch instead of queuing
        // again.
        if (!topToastPlayer.nowDirection)
        {
            if (toptoasts.Count > 0)
            {
                topToastPlayer.gameObject.SetActive(false);
                TopToast t = toptoasts.Dequeue();
                SetTopToast(t.type, t.ment);
            }
        }
        else
        {
            // The show animation finished, so the next button stays usable until ToggleTopToast
            // disables it again.
            topToastNextBtn.isEnabled = true;
        }
    }

    public void OnTopToastNextBtn()
    {
        CancelInvoke();
        ToggleTopToast();
    }
    //===========================================================================
    //                              Bottom Toast
    //===========================================================================
    public void SetToast(SortID sid, uint iid, uint amount)
    {
        // Kinds not listed leave ment empty, and the string overload then shows nothing.
        // Currency-like kinds show the kind's localized name with the amount; rod, line and lure
        // show only the item name.
        string ment = string.Empty;

        switch (sid)
        {
            case SortID.GOLD:
            case SortID.JEWEL:
            case SortID.ENERGY:
            case SortID.EXP:
                ment = string.Format(Localization.Get("disassemblecomplete"), Localization.Get("sortid" + (int)sid), amount);
                break;
            case SortID.GUILD_COIN:
                ment = string.Format(Localization.Get("disassemblecomplete"), Localization.Get("sortid" + (int)sid), amount);          // 해양길드 코인.
                break;
            case SortID.RECIPE:
                ment = string.Format(Localization.Get("disassemblecomplete"), Localization.Get("sortid" + (int)sid), amount);
                break;
            case SortID.ROD:
                ment = string.Format(Localization.Get("getitem"), ServerRodData.Name(iid));
                break;
            case SortID.LINE:
                ment = string.Format(Localization.Get("getitem"), ServerLineData.Name(iid));
                break;
            case SortID.LURE:
                ment = string.Format(Localization.Get("getitem"), ServerLureData.Name(iid));
                break;
            case SortID.BAIT:
                ment = string.Format(Localization.Get("disassemblecomplete"), ServerBaitData.BaitNameByID(iid), amount);
                break;
            case SortID.FIBER:
                ment = string.Format(Localization.Get("disassemblecomplete"), ServerFiberData.FiberName(iid), amount);
                break;
            case SortID.FLOUR:
                ment = string.Format(Localization.Get("disassemblecomplete"), ServerFlourData.GetFlourname(iid), amount);
                break;
            case SortID.FISHMEAL:
                ment = string.Format(Localization.Get("disassemblecomplete"), ServerFishmealData.GetFishmealName(iid), amount);
                break;
            case SortID.OPTIONCHG:
                ment = string.Format(Localization.Get("disassemblecomplete"), Localization.Get("optchangeticket0"), amount);
                break;
            case SortID.OPTIONCNT:
                ment = string.Format(Localization.Get("disassemblecomplete"), Localization.Get("optchangeticket1"), amount);
                break;
            case SortID.OPTIONUNDO:
                ment = string.Format(Localization.Get("disassemblecomplete"), Localization.Get("optchangeticket2"), amount);
                break;
        }

        SetToast(ment);
    }

    public void SetToast(string ment)
    {
        if (string.IsNullOrEmpty(ment)) return;

        // Example: a toast shown at 1000 ms sets the limit to 1500, so a call at 1200 is queued
        // and a call at 1600 shows immediately.
        if (lastToastTime < UtcTime.NowMillis)
        {
            ToastElement toast = GetToast();
            toast.Set(ment);
            lastToastTime = UtcTime.NowMillis + 500L;
        }
        else
        {
            mentq.Enqueue(ment);
            // Each queued message gets its own coroutine, and each coroutine shows at most one
            // message. Three quick calls therefore produce three toasts spaced at least 500 ms
            // apart.
            StartCoroutine(GenToast());
        }
    }

    IEnumerator GenToast()
    {
        // Waits until end of frame before polling. A coroutine that finds the queue already
        // emptied by the others exits without showing anything.
        yield return new WaitForEndOfFrame();
        while (true)
        {
            if (mentq.Count == 0) break;
            if (lastToastTime < UtcTime.NowMillis)
            {
                ToastElement toast = GetToast();
                toast.Set(mentq.Dequeue());
                lastToastTime = UtcTime.NowMillis + 500L;
                break;
            }
            yield return null;
        }
    }


    private ToastElement GetToast()
    {
        // Reuses the first inactive element; otherwise clones element 0 under this object and
        // returns the new last entry.
        for (int i = 0; i < toasts.Count; i++)
        {
            if (!toasts[i].cachedGameObject.activeSelf) return toasts[i];
        }

        toasts.Add(NGUITools.AddChild(cachedGameObject, toasts[0].cachedGameObject).GetComponent<ToastElement>());

        return toasts[toasts.Count - 1];
    }
}
