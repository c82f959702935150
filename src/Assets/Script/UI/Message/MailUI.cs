/*
 * Holds the parsed mail data and builds a table of at most 50 letter rows from it. OnMailList
 * parses the server reply into the static Letters before Init runs. Init sorts the letters by
 * deleteTime and creates a plain row or an item row for each one. Deleting a letter removes it
 * from Letters, the row list and the table together. A list reset removes every row and then
 * rebuilds from a fresh reply.
 */
using System.Collections.Generic;
using UnityEngine;

public class MailUI : StackableUI
{
    [System.Serializable]
    public class LetterData
    {
        public long letterIDX;
        public byte letterType;
        public byte checkRead; //읽음 1 안읽음 0
        public string title;
        public string document;
        public string shortCut;
        public long deleteTime;
    }

    [System.Serializable]
    public class ItemData
    {
        public long itemIDX;
        public long letterIDX;
        public byte sortID;
        public uint itemID;
        public byte buildUpLV;
        public byte option1ID;
        public float option1Value;
        public byte option2ID;
        public float option2Value;
        public byte option3ID;
        public float option3Value;
        public uint amount;
        public byte received;

        /// <summary>
        /// Counts the option slots with a nonzero ID, so option IDs 3, 0 and 5 give 2.
        /// </summary>
        public byte OptionCount
        {
            get
            {
                byte count = 0;
                if(option1ID != 0)
                    count++;
                if (option2ID != 0)
                    count++;
                if (option3ID != 0)
                    count++;

                return count;
            }
        }
    }

    [System.Serializable]
    public class LetterInfo
    {
        public List<LetterData> letterData;
        public List<ItemData> itemData;

        /// <summary>
        /// Returns every item whose letterIDX matches, or an empty list when none do.
        /// </summary>
        public List<ItemData> GetLetterItems(long idx)
        {
            return itemData.FindAll(t => t.letterIDX == idx);
        }

        /// <summary>
        /// Removes only the first letter with this index. Nothing happens when the list is null or
        /// empty.
        /// </summary>
        public void RemoveLetter(long idx)
        {
            if (letterData == null || letterData.Count == 0)
                return;

            LetterData data = letterData.Find(t => t.letterIDX == idx);
            letterData.Remove(data);
        }
    }

    public UITable table;
    public UILabel mailcount;
    public GameObject empty;
    public AssetLoadInfoList listitems;

    public static LetterInfo Letters { get; set; }
    private List<MailListItem> listitem;
    private static MailUI instance;
    public static MailUI Instance { get { return instance; } }
    private int currentMailCount;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Letters is replaced only when ret is 1. On any other code the previous value stays.
    /// </summary>
    public static void OnMailList(string json, int ret)
    {
        if(ret == 1)
        {
            Letters = JsonUtility.FromJson<LetterInfo>(json);
        }
    }

    /// <summary>
    /// Keeps the data, the row list, the visible count and the empty marker in step. The table is
    /// told to reposition so the remaining rows close the gap.
    /// </summary>
    public void RemoveLetter(long idx)
    {
        Letters.RemoveLetter(idx);
        MailListItem item = listitem.Find(t => t.IDX == idx);
        listitem.Remove(item);
        NGUITools.Destroy(item.gameObject);
        table.repositionNow = true;
        currentMailCount--;
        mailcount.text = currentMailCount.ToString();

        empty.SetActive(currentMailCount == 0);
    }

    public void Init(bool opened = false)
    {
        // Letters must already be set, normally by OnMailList.
        if (Letters.letterData != null && Letters.letterData.Count > 0)
        {
            empty.SetActive(false);

            // Only the first 50 letters after sorting get rows, so with 73 letters the count shown
            // is 50.
            currentMailCount = Letters.letterData.Count <= 50 ? Letters.letterData.Count : 50;
            mailcount.text = currentMailCount.ToString();
            listitem = new List<MailListItem>(currentMailCount);

            // Sorting by ascending deleteTime puts the letters with the earliest delete time
            // first.
            Letters.letterData.Sort(SortMail);

            // Prefab 0 is used for letters without items, and prefab 1 for letters with attached
            // items.
            GameObject normal = listitems.LoadPrefab(0);
            GameObject withitems = listitems.LoadPrefab(1);
            for(int i=0; i<currentMailCount; i++)
            {
                List<ItemData> list = Letters.GetLetterItems(Letters.letterData[i].letterIDX);
                if(list.Count > 0)
                {
                    GameObject go = NGUITools.AddChild(table.gameObject, withitems);

                    ItemMailListItem item = go.GetComponent<ItemMailListItem>();
                    item.SetMail(Letters.letterData[i], list);

                    listitem.Add(item);
                    go.name = GameObjectUtil.GetDecimalStringThree(i);
                }
                else
                {
                    GameObject go = NGUITools.AddChild(table.gameObject, normal);

                    MailListItem item = go.GetComponent<MailListItem>();
                    item.SetMail(Letters.letterData[i]);

                    listitem.Add(item);
                    go.name = GameObjectUtil.GetDecimalStringThree(i);
                }
            }
        }
        else
        {
            empty.SetActive(true);
            mailcount.text = "0";
        }

        // The reset path passes true because the UI is already open.
        if (!opened)
            Open();
    }

    private void ResetLetters()
    {
        if (listitem == null)
            return;

        for (int i = 0; i < listitem.Count; i++)
            listitem[i].RefreshItem();
    }

    private static int SortMail(LetterData a, LetterData b)
    {
        return a.deleteTime.CompareTo(b.deleteTime);
    }

    /// <summary>
    /// Each time this UI returns to the top of the stack, every existing row refreshes itself.
    /// </summary>
    public override void OnTop()
    {
        base.OnTop();
        ResetLetters();
    }

    public void ResetMailList()
    {
        SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 11006, 1600, OnMailListReset, true, true, PopupType.YES_NO);
    }

    private void OnMailListReset(string json, int ret)
    {
        if (ret == 1)
        {
            int count = listitem != null ? listitem.Count : 0;
            // The count is taken before the loop because each RemoveLetter call shrinks listitem.
            // Removing index 0 each time empties the list from the front.
            for (int i = 0; i < count; i++)
            {
                RemoveLetter(listitem[0].IDX);
            }

            // The fresh reply replaces Letters, then Init rebuilds the rows without calling Open
            // again.
            Letters = JsonUtility.FromJson<LetterInfo>(json);
            Init(true);
        }
    }
}
