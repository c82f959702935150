/*
 * Opens a popup for one mail letter and lets the player delete it. Create starts a coroutine that
 * loads the prefab asynchronously and attaches an instance under the popup manager. Init then
 * fills the labels and opens the popup. A successful delete closes the popup and drops the letter
 * from the mail list.
 */
using System.Collections;
using UnityEngine;

public class MailPopup : DisappearPopupUI
{
    public UILabel title;
    public UILabel msg;

    protected MailUI.LetterData _letter;

    public static void Create(int depth, MailUI.LetterData letter)
    {
        CoroutineManager.Instance.SetCoroutine(Load(depth, letter));
    }

    private static IEnumerator Load(int depth, MailUI.LetterData letter)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "MailPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;

        GameObject go = NGUITools.AddChild(PopupManager.Instance.cachedGameObject, prefab);
        NGUITools.SetLayer(go, 12);
        go.GetComponent<MailPopup>().Init(depth, letter);
    }

    protected void Init(int depth, MailUI.LetterData letter)
    {
        _letter = letter;
        if (letter.letterType == 0)
        {
            title.text = Localization.Get("mailtitle" + letter.title);
            // Type 0 letters hold a number in document, and int.Parse throws if it is not numeric.
            // Values 3101 to 3106 share one template filled with (val - 3100) * 5, so 3104 gives
            // 20.
            int val = int.Parse(letter.document);
            if (3101 <= val && val <= 3106)
                msg.text = string.Format(Localization.Get("mailtext3101"), ((val - 3100) * 5));
            else
                msg.text = Localization.Get("mailtext" + letter.document);
        }
        else if (letter.letterType == 1)
        {
            title.text = letter.title;
            msg.text = letter.document;
        }
        Open(depth);
    }

    public void OnDumpBtn()
    {
        NetworkManager.Instance.SendDeleteLetter(_letter.letterIDX, OnDump);
    }

    private void OnDump(string json, int ret)
    {
        // Both 1 and 2 are handled as a successful delete.
        if(ret == 1 || ret == 2)
        {
            Back();
            MailUI.Instance.RemoveLetter(_letter.letterIDX);
        }
    }
}
