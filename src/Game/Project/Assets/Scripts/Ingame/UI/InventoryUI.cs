/*
 * Builds and runs a tabbed inventory screen for rods, lines, lures, baits, fibers and bait
 * materials. Awake fills each equipment grid with one list item per slot, filled slots first and
 * then empty ones up to the inventory size. A tab toggle handler loads the shared lists buffer
 * with that grid's items in name order and sets nextTab; LateUpdate then applies it to currentTab
 * and replays the entry animation. Selection, delete, refresh and expand handlers all act on lists
 * according to currentTab, so both must describe the same tab. Expanding goes through a
 * confirmation popup, a charge check, a server request and OnExpand, which grows the active grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inventory ui.
/// </summary>
public class InventoryUI : StackableUI {
    /// <summary>
    /// Tab toggles in the order the tab handlers use: 0 rod, 1 line, 2 lure, 3 bait, 4 fiber, 5
    /// bait material; Open picks one through tab.InvenIndex().
    /// </summary>
    public UIToggle[] tabs;
    public UIScrollView scrollview;
    public UILabel tabTitleLabel;
    public FixedUILabel invenCount;
    public RodLineInfoPopup rodLineInfoPopup;
    public LureInfoPopup lureInfoPopup;
    public BaitInfoPopup baitInfoPopup;
    /// <summary>
    /// Position tween of the active tab's grid, chosen in ResetItems and played by SetNewItems.
    /// </summary>
    private TweenPosition gridTween;

    public Transform tabFocus;


    /// <summary>
    /// Fixed fiber items; OnFiberTabChanged refreshes them and uses them as the tab's list.
    /// </summary>
    public InvenFiberListItem[] fibers;

    /// <summary>
    /// Paired by index with flours: Open and OnBaitMatTabChanged read flours[i] for every i in
    /// fishmeals, so flours needs at least as many entries.
    /// </summary>
    public InvenBaitMatListItem[] fishmeals;
    public InvenBaitMatListItem[] flours;

    //Rod
    public UIGrid rodGrid;
    public GameObject rodExpandSlot;
    public Transform rodEquip;

    //Line
    public UIGrid lineGrid;
    public GameObject lineExpandSlot;
    public Transform lineEquip;


    //Lure
    public UIGrid lureGrid;
    public GameObject lureExpandSlot;
    public Transform lureEquip;

    public UIGrid baitGrid;
    public GameObject baitExpandSlot;

    public UILabel optionKindLb;
    public UILabel optionCountLb;
    public UILabel optionBackLb;

    public AudioClip bg;

    public TutorialProcess tutorial;

    public HelpPage inventoryDetailHelp;

    /// <summary>
    /// List items of the tab being shown, in slot order, so a position here matches the slot name
    /// given at creation; it is cleared and refilled on every tab switch.
    /// </summary>
    private BetterList<ListItem> lists = new BetterList<ListItem>();

    /// <summary>
    /// Tab that every handler acts on; it only changes in LateUpdate, one frame after a toggle
    /// handler sets nextTab.
    /// </summary>
    private SortID currentTab;
    /// <summary>
    /// Tab requested by the last toggle handler; LateUpdate copies it into currentTab when they
    /// differ.
    /// </summary>
    private SortID nextTab;
    private bool showEquipChecker;

    /// <summary>
    /// Tracks OnTop/OnBottom; ResetItems only animates while this is true.
    /// </summary>
    private bool onTop;
    /// <summary>
    /// Set when ResetItems was asked to run while the screen was not on top.
    /// </summary>
    private bool resetItems;

    /// <summary>
    /// Frame number set in LateUpdate on a tab switch; SetNewItems keeps waiting while the current
    /// frame equals it.
    /// </summary>
    private int updateFrame;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before the screen wakes and after
    /// it is destroyed.
    /// </summary>
    private static InventoryUI instance;
    public static InventoryUI Instance { get { return instance; } }

    /// <summary>
    /// Whether any item of that kind had isNew set when its grid was built; the first switch to
    /// that tab then notifies the server once and clears the flag.
    /// </summary>
    private bool rodNew;
    private bool lineNew;
    private bool lureNew;
    private bool baitNew;

    /// <summary>
    /// Index of the item whose slot currently holds the equip marker, compared with UserData in
    /// RefreshItems to see if the marker must move.
    /// </summary>
    private long currentRodequip;
    private long currentLineequip;
    private long currentLureequip;

    private void Awake() {
        instance = this;

        // Shows the three option-change counts held by Inventory; RefreshItems writes the same
        // labels again after changes.
        optionKindLb.text = Inventory.Instance.optionKindChange.ToString();
        optionCountLb.text = Inventory.Instance.optionCountChange.ToString();
        optionBackLb.text = Inventory.Instance.optionBackChange.ToString();

        SoundManager.Instance.PlayBg(bg);

        // Each grid is built once here; later changes patch slots in place (DeleteRod, ExpandRod
        // and similar) rather than rebuilding.
        InitRod();
        InitLine();
        InitLure();
        InitBait();
    }

    private void OnEnable() {
        // In battle the top bar is shown with energy info at panel depth 1 while the inventory is
        // open.
        if (UIManager.Instance.onBattle) {
            TopUserInfo.Instance.SetEnergyInfo();
            TopUserInfo.Instance.SetPanelDepth(1);
            TopUserInfo.Instance.cachedGameObject.SetActive(true);
        }
        // tutorial
        if (!Tutorial.Instance.DoneTutorial(Tutorial.TutoList.InvenTuto)) {
            // Restarts the inventory tutorial each time the screen is enabled until it is marked
            // done.
            tutorial.StartTutorial();
        }

        //설명창 오픈
        if (PlayerPrefs.GetInt("helppage_" + (int)HelpPageIDs.INVETORY_DETAIL, 0) == 0) {
            // Shows the detail help page while its PlayerPrefs flag for that page id is 0 or was
            // never stored.
            inventoryDetailHelp.Init();
        }
    }

    public GameObject GetRod(int idx) {
        // Returns the object at position idx of the current tab's list; it is a rod slot only
        // while the rod tab is the one loaded into lists.
        return lists[idx].cachedGameObject;
    }

    /// <summary>
    /// 낚싯대 정보 세팅.
    /// </summary>
    private void InitRod() {
        // Creates one slot per unit of rodInvenSize. Example: 3 rods with size 5 give filled slots
        // 0 to 2 and empty slots 3 and 4; rods beyond the size get no slot.
        List<EncInvenRod> items = Inventory.Instance.Rods;
        uint maxItem = Inventory.Instance.rodInvenSize;
        GameObject item = AssetManager.LoadPrefab("uiprefab",
                                                  "InvenRodListItem",
                                                  "Assets/Contents/Prefab/Lobby/InvenRodListItem.prefab");

        // Captured before the loop clears isNew on every rod, so the tab handler can still tell
        // that something was new.
        rodNew = items.Find(t => t.isNew) != null;

        for (int i = 0; i < maxItem; i++) {
            if (i < items.Count) {
                GameObject g = NGUITools.AddChild(rodGrid.gameObject, item);
                InvenRodListItem rod = g.GetComponent<InvenRodListItem>();
                rod.SetRod(items[i]);
                items[i].isNew = false;
                // Rod and line slots share OnRodLineSelected, which uses currentTab to decide
                // which popup content to show.
                rod.onClick.AddListener(OnRodLineSelected);
                // The slot name is what SortByName compares when the tab handler rebuilds lists,
                // so it fixes the slot order there.
                g.name = GameObjectUtil.GetDecimalStringThree(i);

                // Parents the equip marker to the equipped rod's slot and zeroes its local
                // position so it sits on that slot.
                if (items[i].Index == UserData.Instance.equipRodIdx) {
                    currentRodequip = items[i].Index;
                    rodEquip.parent = g.transform;
                    rodEquip.localPosition = Vector3.zero;
                }
            } else {
                GameObject g = NGUITools.AddChild(rodGrid.gameObject, item);
                g.GetComponent<InvenRodListItem>().SetRod(null);
                g.name = GameObjectUtil.GetDecimalStringThree(i);
            }
        }

        rodExpandSlot.SetActive(true);
        // Named from 999 so that, by name, it sorts after the numbered slots.
        rodExpandSlot.name = GameObjectUtil.GetDecimalStringThree(999);
        // Asks the grid to lay out the new children.
        rodGrid.repositionNow = true;
    }

    /// <summary>
    /// 낚싯줄 정보 세팅.
    /// </summary>
    private void InitLine() {
        // Same layout as InitRod, using the rod list item prefab with line data and lineInvenSize
        // as the slot count.
        List<EncInvenLine> items = Inventory.Instance.Lines;
        uint maxItem = Inventory.Instance.lineInvenSize;
        GameObject item = AssetManager.LoadPrefab("uiprefab",
                                                  "InvenRodListItem",
                                                  "Assets/Contents/Prefab/Lobby/InvenRodListItem.prefab");

        lineNew = items.Find(t => t.isNew) != null;

        for (int i = 0; i < maxItem; i++) {
            if (i < items.Count) {
                GameObject g = NGUITools.AddChild(lineGrid.gameObject, item);
                InvenRodListItem line = g.GetComponent<InvenRodListItem>();
                line.SetLine(items[i]);
                items[i].isNew = false;
                line.onClick.AddListener(OnRodLineSelected);
                g.name = GameObjectUtil.GetDecimalStringThree(i);

                if (items[i].Index == UserData.Instance.equipLineIdx) {
                    currentLineequip = items[i].Index;
                    lineEquip.parent = g.transform;
                    lineEquip.localPosition = Vector3.zero;
                }
            } else {
                GameObject g = NGUITools.AddChild(lineGrid.gameObject, item);
                g.GetComponent<InvenRodListItem>().SetLine(null);
                g.name = GameObjectUtil.GetDecimalStringThree(i);
            }
        }

        lineExpandSlot.SetActive(true);
        lineExpandSlot.name = GameObjectUtil.GetDecimalStringThree(999);
        lineGrid.repositionNow = true;
    }

    /// <summary>
    /// 루어 정보 세팅.
    /// </summary>
    private void InitLure() {
        List<EncInvenLure> items = Inventory.Instance.Lures;
        uint maxItem = Inventory.Instance.lureInvenSize;
        GameObject item = AssetManager.LoadPrefab("uiprefab",
                                                  "InvenLureListItem",
                                                  "Assets/Contents/Prefab/Lobby/InvenLureListItem.prefab");

        lureNew = items.Find(t => t.isNew) != null;

        // A negative equipped index means no lure is equipped, so the marker stays hidden unless a
        // matching lure turns it back on below.
        if (UserData.Instance.equipLureIdx < 0) {
            lureEquip.gameObject.SetActive(false);
        }

        for (int i = 0; i < maxItem; i++) {
            if (i < items.Count) {
                GameObject g = NGUITools.AddChild(lureGrid.gameObject, item);
                InvenLureListItem lure = g.GetComponent<InvenLureListItem>();
                lure.SetLure(items[i]);
                items[i].isNew = false;
                lure.onClick.AddListener(OnLureSelected);
                g.name = GameObjectUtil.GetDecimalStringThree(i);

                if (items[i].Index == UserData.Instance.equipLureIdx) {
                    lureEquip.gameObject.SetActive(true);
                    currentLureequip = items[i].Index;
                    lureEquip.parent = g.transform;
                    lureEquip.localPosition = Vector3.zero;
                }
            } else {
                GameObject g = NGUITools.AddChild(lureGrid.gameObject, item);
                g.GetComponent<InvenLureListItem>().SetLure(null);
                g.name = GameObjectUtil.GetDecimalStringThree(i);
            }
        }

        lureExpandSlot.SetActive(true);
        lureExpandSlot.name = GameObjectUtil.GetDecimalStringThree(999);
        lureGrid.repositionNow = true;
    }

    /// <summary>
    /// 미끼 정보 세팅.
    /// </summary>
    private void InitBait() {
        // Baits have no size limit here: one slot per bait, no empty slots and no expand slot.
        List<EncInvenItem> items = Inventory.Instance.Baits;
        GameObject item = AssetManager.LoadPrefab("uiprefab",
                                                  "InvenBaitListItem",
                                                  "Assets/Contents/Prefab/Lobby/InvenBaitListItem.prefab");

        baitNew = items.Find(t => t.isNew) != null;

        for (int i = 0; i < items.Count; i++) {
            GameObject g = NGUITools.AddChild(baitGrid.gameObject, item);
            InvenBaitListItem bait = g.GetComponent<InvenBaitListItem>();
            bait.SetBait(items[i]);
            items[i].isNew = false;
            bait.onClick.AddListener(OnBaitSelected);
            g.name = GameObjectUtil.GetDecimalStringThree(i);
        }

        baitGrid.repositionNow = true;
    }

    public override void Back() {
        // An open help page takes the back action first; the screen only closes when no help page
        // is showing.
        if (inventoryDetailHelp.isActiveAndEnabled) {
            inventoryDetailHelp.OnBackBtn();
            return;
        }
        base.Back();
    }

    public override void OnTop() {
        base.OnTop();
        onTop = true;
        // The pending flag is only cleared here; the deferred reset is not replayed.
        if (resetItems) {
            resetItems = false;
        }
    }

    public override void OnBottom(bool fullscreen) {
        base.OnBottom(fullscreen);
        onTop = false;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Clears the static reference so Instance no longer returns a destroyed screen.
        instance = null;
        lists.Release();
        lists = null;
    }

    public void CloseAllPopup() {
        // Hides every info popup; tab switches call this so no popup stays open over another tab's
        // items.
        rodLineInfoPopup.cachedGameObject.SetActive(false);
        lureInfoPopup.cachedGameObject.SetActive(false);
        baitInfoPopup.cachedGameObject.SetActive(false);
    }

    /// <summary>
    /// Redraws the loaded items, any open popup and the option labels, then moves the equip marker
    /// of the current tab if the equipped index in UserData differs from the one last seen.
    /// </summary>
    public void RefreshItems() {

        for (int i = 0; i < lists.size; i++) {
            lists[i].RefreshItem();
        }

        if (rodLineInfoPopup.cachedGameObject.activeInHierarchy) {
            rodLineInfoPopup.RefreshItem();
        }

        if (lureInfoPopup.cachedGameObject.activeInHierarchy) {
            lureInfoPopup.ResetItem();
        }

        if (baitInfoPopup.cachedGameObject.activeInHierarchy) {
            baitInfoPopup.ResetItem();
        }

        optionKindLb.text = Inventory.Instance.optionKindChange.ToString();
        optionCountLb.text = Inventory.Instance.optionCountChange.ToString();
        optionBackLb.text = Inventory.Instance.optionBackChange.ToString();


        if (currentTab == SortID.ROD) {
            if (currentRodequip != UserData.Instance.equipRodIdx) {
                // Scans all slots with no break, so with duplicate indexes the last match keeps
                // the marker.
                for (int i = 0;i < lists.size; i++) {
                    if (lists[i].idx == UserData.Instance.equipRodIdx) {
                        currentRodequip = lists[i].idx;
                        rodEquip.parent = lists[i].cachedTransform;
                        rodEquip.localPosition = Vector3.zero;
                    }
                }
            }
        }
        else if (currentTab == SortID.LINE) {
            if (currentLineequip != UserData.Instance.equipLineIdx) {
                for (int i = 0;i < lists.size; i++) {
                    if (lists[i].idx == UserData.Instance.equipLineIdx) {
                        currentLineequip = lists[i].idx;
                        lineEquip.parent = lists[i].cachedTransform;
                        lineEquip.localPosition = Vector3.zero;
                    }
                }
            }
        }
        else if (currentTab == SortID.LURE) {
            if (currentLureequip != UserData.Instance.equipLureIdx) {
                for (int i = 0;i < lists.size; i++) {
                    if (lists[i].idx == UserData.Instance.equipLureIdx) {
                        currentLureequip = lists[i].idx;
                        lureEquip.parent = lists[i].cachedTransform;
                        lureEquip.localPosition = Vector3.zero;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Opens the inventory on the specified tab.
    /// </summary>
    /// <param name="tab">Tab.</param>
    public void Open(ShopUI.Tab tab) {
        // Clears startsActive on every tab so only the one chosen below opens selected.
        for (int i = 0;i < tabs.Length; i++) {
            tabs[i].startsActive = false;
        }
            
        if (!Tutorial.Instance.DoneTutorial(Tutorial.TutoList.InvenTuto)) {
            // Until the inventory tutorial is done the screen always opens on the rod tab,
            // whatever tab was asked for.
            tab = ShopUI.Tab.INVEN_ROD;
        }
            
        tabs[tab.InvenIndex()].startsActive = true;
        // Updates each bait material pair before the screen opens.
        for (int i = 0; i < fishmeals.Length; i++) {
            fishmeals[i].SetFishmeal();
            flours[i].SetFlour();
        }
        Open();
    }

    /// <summary>
    /// Compares two rods by ID, strength and index.
    /// </summary>
    /// <returns>The sort order.</returns>
    /// <param name="a">First rod.</param>
    /// <param name="b">Second rod.</param>
    public static int RodSort(EncInvenRod a, EncInvenRod b) {
        if (a.ID == b.ID) {
            if (a.Strength == b.Strength) {
                if (a.Index == b.Index) {
                    return 0;
                }
                return a.Index <= b.Index ? -1 : 1;
            }
            return a.Strength <= b.Strength ? -1 : 1;
        }
        return a.ID <= b.ID ? -1 : 1;
    }

    /// <summary>
    /// Compares two lines by ID, distance and index.
    /// </summary>
    /// <returns>The sort order.</returns>
    /// <param name="a">First line.</param>
    /// <param name="b">Second line.</param>
    public static int LineSort(EncInvenLine a, EncInvenLine b) {
        if (a.ID == b.ID) {
            if (a.Distance == b.Distance) {
                if (a.Index == b.Index) {
                    return 0;
                }
                return a.Index <= b.Index ? -1 : 1;
            }
            return a.Distance <= b.Distance ? -1 : 1;
        }
        return a.ID <= b.ID ? -1 : 1;
    }

    /// <summary>
    /// Removes a rod and shifts the slots after it one place left. Example: slots [A, B, C, empty]
    /// deleting B at 1 gives slot 1 C and slot 2 the content looked up for the empty slot's idx.
    /// </summary>
    private void DeleteRod(int arridx,long idx) {
        // Read before Delete, since after a removal the inventory is no longer full.
        bool isInvenFull = Inventory.Instance.RodInvenFull;

        Inventory.Instance.Delete(currentTab, idx);

        // Each slot takes the rod shown in the next slot, found by that slot's idx, so lists must
        // still hold the rod tab's items.
        for (int i = arridx; i < lists.size - 1; i++) {
            EncInvenRod rod = Inventory.Instance.GetRod(lists[i+1].idx);
            (lists[i] as InvenRodListItem).SetRod(rod);
            // The equip marker follows the equipped rod to its new slot.
            if (rod != null && rod.Index == UserData.Instance.equipRodIdx) {
                rodEquip.parent = lists[i].cachedTransform;
                rodEquip.localPosition = Vector3.zero;
            }
        }

        // A full inventory has no trailing empty slot to shift in, so the last slot is cleared
        // here. Example: full [A, B, C] deleting A gives [B, C, empty].
        if (isInvenFull)
            (lists[lists.size - 1] as InvenRodListItem).SetRod(null);
    }

    /// <summary>
    /// Line version of DeleteRod, using the line equip marker and LineInvenFull.
    /// </summary>
    private void DeleteLine(int arridx,long idx) {
        bool isInvenFull = Inventory.Instance.LineInvenFull;

        Inventory.Instance.Delete(currentTab, idx);

        for (int i = arridx; i < lists.size - 1; i++) {
            EncInvenLine rod = Inventory.Instance.GetLine(lists[i+1].idx);
            (lists[i] as InvenRodListItem).SetLine(rod);
            if (rod != null && rod.Index == UserData.Instance.equipLineIdx) {
                lineEquip.parent = lists[i].cachedTransform;
                lineEquip.localPosition = Vector3.zero;
            }
        }

        if (isInvenFull)
            (lists[lists.size - 1] as InvenRodListItem).SetLine(null);
    }

    /// <summary>
    /// Lure version of DeleteRod, using the lure equip marker and LureInvenFull.
    /// </summary>
    private void DeleteLure(int arridx,long idx) {
        bool isInvenFull = Inventory.Instance.LureInvenFull;

        Inventory.Instance.Delete(currentTab, idx);

        for (int i = arridx; i < lists.size - 1; i++) {
            EncInvenLure rod = Inventory.Instance.GetLure(lists[i+1].idx);
            (lists[i] as InvenLureListItem).SetLure(rod);
            if (rod != null && rod.Index == UserData.Instance.equipLureIdx) {
                lureEquip.parent = lists[i].cachedTransform;
                lureEquip.localPosition = Vector3.zero;
            }
        }

        if (isInvenFull)
            (lists[lists.size - 1] as InvenLureListItem).SetLure(null);
    }

    /// <summary>
    /// Baits have no empty slots, so after the shift the last slot is always cleared and stays in
    /// the grid as an empty slot.
    /// </summary>
    private void DeleteBait(int arridx,long idx) {
        Inventory.Instance.Delete(currentTab, idx);

        for (int i = arridx; i < lists.size - 1; i++) {
            (lists[i] as InvenBaitListItem).SetBait(Inventory.Instance.GetBait(lists[i+1].idx));
        }

        (lists[lists.size - 1] as InvenBaitListItem).SetBait(null);
    }

    public void RemoveItem(long idx) {
        // Position of the item in lists; stays -1 when the index is not on the loaded tab, and
        // then nothing is deleted.
        int arridx = -1;
        for (int i = 0; i < lists.size; i++) {
            if (lists[i].idx == idx) {
                arridx = i;
                break;
            }
        }

        if (arridx == -1)
            return;

        // Fiber and bait material tabs have no case, so nothing is removed there.
        switch (currentTab) {
        case SortID.ROD:
            DeleteRod(arridx,idx);
            break;
        case SortID.LINE:
            DeleteLine(arridx,idx);
            break;
        case SortID.LURE:
            DeleteLure(arridx,idx);
            break;
        case SortID.BAIT:
            DeleteBait(arridx,idx);
            break;
        }
    }

    private void ResetItems() {
        // When another screen is on top, only the request is recorded and no animation starts.
        if (!onTop) {
            resetItems = true;
            return;
        }

        // Scrolling is stopped first so the list is still when SetNewItems resets the position.
        scrollview.StopScrolling();
        // Fiber and bait material tabs pick no grid tween here; SetNewItems returns for them
        // before using gridTween.
        switch (currentTab) {
        case SortID.ROD:
            for (int i = 0; i < lists.size; i++) {
                lists[i].TweenReset();
            }
            gridTween = rodGrid.GetComponent<TweenPosition>();
            break;
        case SortID.LINE:
            for (int i = 0; i < lists.size; i++) {
                lists[i].TweenReset();
            }
            gridTween = lineGrid.GetComponent<TweenPosition>();
            break;
        case SortID.LURE:
            for (int i = 0; i < lists.size; i++) {
                lists[i].TweenReset();
            }
            gridTween = lureGrid.GetComponent<TweenPosition>();
            break;
        case SortID.BAIT:
            for (int i = 0; i < lists.size; i++) {
                lists[i].TweenReset();
            }
            gridTween = baitGrid.GetComponent<TweenPosition>();
            break;
        }

        StartCoroutine(SetNewItems());
    }

    /// <summary>
    /// Plays the entry animation after the tab switch. Example: a switch in frame 100 sets
    /// updateFrame to 101; the first resume is in frame 101, equal, so the loop waits again and the
    /// rest runs in frame 102.
    /// </summary>
    private IEnumerator SetNewItems() {
        // Wait frame for stopped scrolling
        do {
            yield return null;
        } while (updateFrame == Time.frameCount);

       if (currentTab == SortID.FIBER || currentTab == SortID.FISHMEAL) {
            scrollview.ResetPosition();
            yield break;
        }

        float delay = 0f;
        for (int i = 0;i < lists.size; i++) {
            // Staggers item tweens by 0.1 seconds each, so the sixth item starts after 0.5
            // seconds.
            lists[i].PlayTween(delay);
            delay += .1f;
        }
        scrollview.ResetPosition();

        // The grid slides up into its current local position from 200 units below it.
        Vector3 p = gridTween.cachedTransform.localPosition;
        p.y -= 200f;
        gridTween.from = p;
        gridTween.to = gridTween.cachedTransform.localPosition;
        gridTween.ResetToBeginning();
        gridTween.PlayForward();
    }

    private void LateUpdate() {
        // Applies at most one tab switch per frame, after all toggle handlers of that frame have
        // set nextTab.
        if (nextTab != currentTab) {
            updateFrame = Time.frameCount + 1;
            currentTab = nextTab;
            ResetItems();
        }
    }

    public void OnRodTabChanged() {
        // UIToggle raises the change for the toggle turning off as well; only the one turning on
        // does anything.
        if (UIToggle.current.value) {
            CloseAllPopup();
            nextTab = SortID.ROD;
            tabTitleLabel.text = Localization.Get("sortid11");
            invenCount.cachedGameObject.SetActive(true);

            // Moves the focus marker onto the rod tab with an identity local transform so it
            // matches that tab's position, rotation and scale.
            tabFocus.parent = tabs[0].transform;
            tabFocus.localPosition = Vector3.zero;
            tabFocus.localRotation = Quaternion.identity;
            tabFocus.localScale = Vector3.one;

            uint max = Inventory.Instance.rodInvenSize;
            // Shows the rod count against the slot count.
            invenCount.SetText(Inventory.Instance.Rods.Count, max);
            invenCount.cachedGameObject.SetActive(true);

            // lists now holds the rod slots while currentTab keeps the old tab until the next
            // LateUpdate.
            lists.Clear();
            List<InvenRodListItem> g = new List<InvenRodListItem>(rodGrid.GetComponentsInChildren<InvenRodListItem>());
            // Name order restores slot order, since each slot was named from its position when
            // created.
            g.Sort(SortByName);
            for (int i = 0; i < g.Count; i++) {
                lists.Add(g[i]);
            }

            // Notifies the server once per screen when the rod tab had new items.
            if (rodNew) {
                rodNew = false;
                NetworkManager.Instance.SendInvenTabChange(nextTab);
            }
        }

    }

    /// <summary>
    /// Line tab handler, same steps as OnRodTabChanged using lineGrid and tabs[1].
    /// </summary>
    public void OnLineTabChanged() {
        if (UIToggle.current.value) {
            CloseAllPopup();
            nextTab = SortID.LINE;
            tabTitleLabel.text = Localization.Get("sortid12");
            invenCount.cachedGameObject.SetActive(true);

            tabFocus.parent = tabs[1].transform;
            tabFocus.localPosition = Vector3.zero;
            tabFocus.localRotation = Quaternion.identity;
            tabFocus.localScale = Vector3.one;

            uint max = Inventory.Instance.lineInvenSize;
            invenCount.SetText(Inventory.Instance.Lines.Count, max);
            invenCount.cachedGameObject.SetActive(true);

            lists.Clear();
            List<InvenRodListItem> g = new List<InvenRodListItem>(lineGrid.GetComponentsInChildren<InvenRodListItem>());
            g.Sort(SortByName);
            for (int i = 0; i < g.Count; i++) {
                lists.Add(g[i]);
            }


            if (lineNew) {
                lineNew = false;
                NetworkManager.Instance.SendInvenTabChange(nextTab);
            }
        }
    }

    /// <summary>
    /// Lure tab handler, same steps as OnRodTabChanged using lureGrid and tabs[2].
    /// </summary>
    public void OnLureTabChanged() {
        if (UIToggle.current.value) {
            CloseAllPopup();
            nextTab = SortID.LURE;
            tabTitleLabel.text = Localization.Get("sortid13");
            invenCount.cachedGameObject.SetActive(true);

            tabFocus.parent = tabs[2].transform;
            tabFocus.localPosition = Vector3.zero;
            tabFocus.localRotation = Quaternion.identity;
            tabFocus.localScale = Vector3.one;

            uint max = Inventory.Instance.lureInvenSize;
            invenCount.SetText(Inventory.Instance.Lures.Count, max);
            invenCount.cachedGameObject.SetActive(true);

            lists.Clear();
            List<InvenLureListItem> g = new List<InvenLureListItem>(lureGrid.GetComponentsInChildren<InvenLureListItem>());
            g.Sort(SortByName);
            for (int i = 0; i < g.Count; i++) {
                lists.Add(g[i]);
            }


            if (lureNew) {
                lureNew = false;
                NetworkManager.Instance.SendInvenTabChange(nextTab);
            }
        }
    }

    /// <summary>
    /// Bait tab handler; the count label is hidden because baits have no slot limit.
    /// </summary>
    public void OnBaitTabChanged() {
        if (UIToggle.current.value) {
            CloseAllPopup();
            nextTab = SortID.BAIT;
            tabTitleLabel.text = Localization.Get("sortid14");
            invenCount.cachedGameObject.SetActive(false);

            tabFocus.parent = tabs[3].transform;
            tabFocus.localPosition = Vector3.zero;
            tabFocus.localRotation = Quaternion.identity;
            tabFocus.localScale = Vector3.one;

            lists.Clear();
            List<InvenBaitListItem> g = new List<InvenBaitListItem>(baitGrid.GetComponentsInChildren<InvenBaitListItem>());
            g.Sort(SortByName);
            for (int i = 0; i < g.Count; i++) {
                lists.Add(g[i]);
            }

            if (baitNew) {
                baitNew = false;
                NetworkManager.Instance.SendInvenTabChange(nextTab);
            }
        }
    }

    /// <summary>
    /// Ordinal string comparison of object names, used to put list items back in slot order.
    /// </summary>
    public static int SortByName(ListItem a, ListItem b) {
        return string.Compare(a.name, b.name);
    }

    /// <summary>
    /// Fiber tab handler; lists uses the fixed fiber items, refreshed first, instead of grid
    /// children.
    /// </summary>
    public void OnFiberTabChanged() {
        if (UIToggle.current.value) {
            CloseAllPopup();
            nextTab = SortID.FIBER;
            tabTitleLabel.text = Localization.Get("sortid20");
            invenCount.cachedGameObject.SetActive(false);
            tabFocus.parent = tabs[4].transform;
            tabFocus.localPosition = Vector3.zero;
            tabFocus.localRotation = Quaternion.identity;
            tabFocus.localScale = Vector3.one;

            lists.Clear();
            for (int i = 0; i < fibers.Length; i++) {
                fibers[i].RefreshItem();
                lists.Add(fibers[i]);
            }
        }
    }

    /// <summary>
    /// Bait material tab; lists alternates fishmeal and flour by index: fishmeal 0, flour 0,
    /// fishmeal 1, and so on.
    /// </summary>
    public void OnBaitMatTabChanged() {
        if (UIToggle.current.value) {
            CloseAllPopup();
            nextTab = SortID.FISHMEAL;
            tabTitleLabel.text = Localization.Get("baitmat");
            invenCount.cachedGameObject.SetActive(false);
            tabFocus.parent = tabs[5].transform;
            tabFocus.localPosition = Vector3.zero;
            tabFocus.localRotation = Quaternion.identity;
            tabFocus.localScale = Vector3.one;

            lists.Clear();
            for (int i = 0; i < fishmeals.Length; i++) {
                lists.Add(fishmeals[i]);
                lists.Add(flours[i]);
            }
        }
    }


    public void OnRodLineSelected() {
        // Nothing is shown when no rod or line item is current.
        if (InvenRodListItem.current == null) {
            return;
        }

        if (currentTab == SortID.ROD) {
            // The popup gets the inventory entry looked up by the clicked item's Index, not the
            // item's own data.
            rodLineInfoPopup.SetRod(Inventory.Instance.GetRod(InvenRodListItem.current.Index));
        } else if (currentTab == SortID.LINE) {
            rodLineInfoPopup.SetLine(Inventory.Instance.GetLine(InvenRodListItem.current.Index));
        }
        rodLineInfoPopup.cachedGameObject.SetActive(true);
    }

    public void OnLureSelected() {
        // Lure selection works like rod and line selection, with the lure popup.
        if (InvenLureListItem.current == null) {
            return;
        }

        if (currentTab == SortID.LURE) {
            lureInfoPopup.SetLure(Inventory.Instance.GetLure(InvenLureListItem.current.Index));
        }
        lureInfoPopup.cachedGameObject.SetActive(true);
    }

    public void OnBaitSelected() {
        // Bait selection works like rod and line selection, with the bait popup.
        if (InvenBaitListItem.current == null) {
            return;
        }

        if (currentTab == SortID.BAIT) {
            baitInfoPopup.SetBait(Inventory.Instance.GetBait(InvenBaitListItem.current.Index));
        }
        baitInfoPopup.cachedGameObject.SetActive(true);
    }

    public void OnExpandBtn() {
        switch (currentTab) {
        case SortID.ROD:
            // At the maximum slot count only a warning toast is shown.
            if (Inventory.Instance.RodInvenFullSize) {
                ToastManager.Instance.SetToast(Localization.Get("invenexpandwarn"));
                return;
            }
            break;
        case SortID.LINE:
            if (Inventory.Instance.LineInvenFullSize) {
                ToastManager.Instance.SetToast(Localization.Get("invenexpandwarn"));
                return;
            }
            break;
        case SortID.LURE:
            if (Inventory.Instance.LureInvenFullSize) {
                ToastManager.Instance.SetToast(Localization.Get("invenexpandwarn"));
                return;
            }
            break;
        // These tabs have no expansion; other tabs, bait included, go on to the purchase prompt.
        case SortID.FIBER:
        case SortID.FISHMEAL:
            return;
        }

        FuncStoreGoods goods = Shop.GetFuncStoreGoods(ShopUI.Tab.INVEN_EXPAND);
        // Shows the price from the expansion store entry; CheckExpand runs on confirm.
        PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("askinvenexpand"), PopupType.CURRENCY, (SortID)goods.paySortID, goods.payAmount, CheckExpand, null);
    }

    private void CheckExpand() {
        FuncStoreGoods goods = Shop.GetFuncStoreGoods(ShopUI.Tab.INVEN_EXPAND);

        // The request is only sent when the user can pay the price of the expansion store entry.
        if (UserData.Instance.CheckCharge((SortID)goods.paySortID, goods.payAmount))
            OnYesExpand();
    }

    private void OnYesExpand() {
        // Sends the store version and the current tab as sortID, so the server knows which
        // inventory to expand; OnExpand handles the reply.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("storeVer",Shop.funcVersion);
        data.Add("sortID",(int)currentTab);

        NetworkManager.Instance.SendWithDictionary(GameManager.GameIP, 11003, 1306, OnExpand, data, true, true, PopupType.YES_NO);
    }

    /// <summary>
    /// Grows the rod grid to newinvencount slots. It must run before rodInvenSize is updated, since
    /// it reads both the old size and RodInvenFull.
    /// </summary>
    private void ExpandRod(uint newinvencount) {
        GameObject item = AssetManager.LoadPrefab("uiprefab",
                                                  "InvenRodListItem",
                                                  "Assets/Contents/Prefab/Lobby/InvenRodListItem.prefab");

        // When not full, the slot at position size - 1 is replaced by a new empty slot with the
        // same name, and the old object is destroyed.
        if (!Inventory.Instance.RodInvenFull) {
            GameObject g = NGUITools.AddChild(rodGrid.gameObject, item);
            g.name = GameObjectUtil.GetDecimalStringThree(Inventory.Instance.rodInvenSize - 1);
            InvenRodListItem rod = g.GetComponent<InvenRodListItem>();
            rod.SetRod(null);
            NGUITools.Destroy(lists[(int)Inventory.Instance.rodInvenSize - 1].cachedGameObject);
            lists[(int)Inventory.Instance.rodInvenSize - 1] = rod;
        }
        // 가방만 확장
        for (int i = (int)Inventory.Instance.rodInvenSize; i < newinvencount; i++) {
            GameObject g = NGUITools.AddChild(rodGrid.gameObject, item);
            InvenRodListItem rod = g.GetComponent<InvenRodListItem>();
            rod.SetRod(null);
            g.name = GameObjectUtil.GetDecimalStringThree(i);
            lists.Add(rod);
        }

        // Stored only after the loop, which uses the old size as its start.
        Inventory.Instance.rodInvenSize = newinvencount;

        invenCount.SetText(Inventory.Instance.Rods.Count, newinvencount);
        rodGrid.repositionNow = true;
    }

    /// <summary>
    /// Line version of ExpandRod, using lineGrid and lineInvenSize.
    /// </summary>
    private void ExpandLine(uint newinvencount) {
        GameObject item = AssetManager.LoadPrefab("uiprefab",
                                                  "InvenRodListItem",
                                                  "Assets/Contents/Prefab/Lobby/InvenRodListItem.prefab");

        if (!Inventory.Instance.LineInvenFull) {
            GameObject g = NGUITools.AddChild(lineGrid.gameObject, item);
            g.name = GameObjectUtil.GetDecimalStringThree(Inventory.Instance.lineInvenSize - 1);
            InvenRodListItem rod = g.GetComponent<InvenRodListItem>();
            rod.SetLine(null);
            NGUITools.Destroy(lists[(int)Inventory.Instance.lineInvenSize - 1].cachedGameObject);
            lists[(int)Inventory.Instance.lineInvenSize - 1] = rod;
        }

        // 가방만 확장
        for (int i = (int)Inventory.Instance.lineInvenSize; i < newinvencount; i++) {
            GameObject g = NGUITools.AddChild(lineGrid.gameObject, item);
            InvenRodListItem rod = g.GetComponent<InvenRodListItem>();
            rod.SetLine(null);
            g.name = GameObjectUtil.GetDecimalStringThree(i);
            lists.Add(rod);
        }

        Inventory.Instance.lineInvenSize = newinvencount;

        invenCount.SetText(Inventory.Instance.Lines.Count, newinvencount);
        lineGrid.repositionNow = true;
    }

    /// <summary>
    /// Lure version of ExpandRod, using lureGrid and lureInvenSize.
    /// </summary>
    private void ExpandLure(uint newinvencount) {
        GameObject item = AssetManager.LoadPrefab("uiprefab",
                                                  "InvenLureListItem",
                                                  "Assets/Contents/Prefab/Lobby/InvenLureListItem.prefab");

        if (!Inventory.Instance.LureInvenFull) {
            GameObject g = NGUITools.AddChild(lureGrid.gameObject, item);
            g.name = GameObjectUtil.GetDecimalStringThree(Inventory.Instance.lureInvenSize - 1);
            InvenLureListItem lure = g.GetComponent<InvenLureListItem>();
            lure.SetLure(null);
            NGUITools.Destroy(lists[(int)Inventory.Instance.lureInvenSize - 1].cachedGameObject);
            lists[(int)Inventory.Instance.lureInvenSize - 1] = lure;
        }
        // 가방만 확장
        for (int i = (int)Inventory.Instance.lureInvenSize; i < newinvencount; i++) {
            GameObject g = NGUITools.AddChild(lureGrid.gameObject, item);
            InvenLureListItem lure = g.GetComponent<InvenLureListItem>();
            lure.SetLure(null);
            g.name = GameObjectUtil.GetDecimalStringThree(i);
            lists.Add(lure);
        }

        Inventory.Instance.lureInvenSize = newinvencount;

        invenCount.SetText(Inventory.Instance.Lures.Count, newinvencount);
        lureGrid.repositionNow = true;
    }

    private void OnExpand(string json, int ret) {
        // Code 1 means success: the reply carries the new gold, jewel and slot count, and the grid
        // of the current tab is grown.
        if (ret == 1) {
            Dictionary<string, object> data = MUtil.GetDictionaryByJson(json);
            UserData.Instance.Gold = data.SafeGetValue<ulong>("userGold");
            UserData.Instance.Jewel = data.SafeGetValue<ulong>("userJewel");
            uint newinvencount = data.SafeGetValue<uint>("invenSize");

            switch (currentTab) {
            case SortID.ROD:
                ExpandRod(newinvencount);
                break;
            case SortID.LINE:
                ExpandLine(newinvencount);
                break;
            case SortID.LURE:
                ExpandLure(newinvencount);
                break;
            }
        } else if (ret == 2) { // 구입 가격 다름
        } else if (ret == 3) { //돈 부족
            FuncStoreGoods goods = Shop.GetFuncStoreGoods(ShopUI.Tab.INVEN_EXPAND);
            // Pay sort id 1 opens the gold shop prompt and 2 the jewel shop prompt; other ids show
            // nothing.
            if (goods.paySortID == 1)
                Shop.ShowAskGoldShopPopup();
            else if (goods.paySortID == 2)
                Shop.ShowAskJewelShopPopup();
        } else if (ret == 91) { // 상점 스트밎 버전 다름
            // Confirming sends the user back to the entry scene through OnGoTitle.
            PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("needshopupdate"), PopupType.OK, SortID.GOLD, 0, OnGoTitle, null);
        }
    }

    private void OnGoTitle() {
        // Loads the entry scene from the lobby or from battle; in any other state it does nothing.
        if (UIManager.Instance.onLobby)
            UIManager.Instance.LoadScene(UIManager.SceneState.LOBBY_TO_ENTRY, true);
        else if (UIManager.Instance.onBattle)
            UIManager.Instance.LoadScene(UIManager.SceneState.BATTLE_TO_ENTRY, true);
    }

    public void OnInfoBtn() {
        // Opens the equipment info popup for the tab now shown.
        EquipInfoPopup.CreateEquip(currentTab);
    }
}
