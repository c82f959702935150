/*
 * Feeds a recycled NGUI scroll list with aquarium fish that are filtered and sorted by a set of
 * FishOrder flags. Init and SetOrder both rebuild _orderedFish through Order. OnInitializeFishItem
 * then maps each recycled row to an entry of that list using the row's negated index.
 */
using System.Collections.Generic;

public class FishSelectWrapContent : UIWrapContent
{
    [System.Flags]
    public enum FishOrder
    {
        /// <summary>
        /// The bit values are 0, 2, 4 and 8, so flags are combined with | and tested with &amp;.
        /// </summary>
        NONE = 0,
        RARE = 1 << 1,
        BIG = 1 << 2,
        LOCK = 1 << 3,
    }

    private List<AquaFishData> _fishs;
    private List<AquaFishData> _orderedFish;
    private FishOrder forder;

    public AquaFishData selectedFish { get; set; }

    private void Awake()
    {
        onInitializeItem = OnInitializeFishItem;
    }

    private void OnDestroy()
    {
        _orderedFish.Clear();
        _orderedFish = null;
    }

    public void Init(List<AquaFishData> fishs, FishOrder order)
    {
        _fishs = fishs;
        _orderedFish = new List<AquaFishData>();
        forder = order;

        Order();
    }

    public bool SetOrder(FishOrder order)
    {
        bool setOrder = false;

        // Toggles the flag. With forder set to RARE, SetOrder(LOCK) sets RARE|LOCK and returns
        // true; calling it again clears LOCK and returns false.
        if ((forder & order) == order)
        {
            forder ^= order;
        }
        else
        {
            setOrder = true;
            forder |= order;
        }

        Order();

        // The rows are redrawn from the new order, and the scroll view returns to its start.
        mFirstTime = true;
        WrapContent();
        mFirstTime = false;
        ResetChildPositions();
        mScroll.ResetPosition();

        return setOrder;
    }

    private void Order()
    {
        bool locks = (forder & FishOrder.LOCK) == FishOrder.LOCK;
        bool rare = (forder & FishOrder.RARE) == FishOrder.RARE;
        bool big = (forder & FishOrder.BIG) == FishOrder.BIG;
        _orderedFish.Clear();

        foreach (var fi in _fishs)
        {
            // Keeps only fish whose rare and lock states equal the flags, so with both flags off
            // only unlocked, non-rare fish are listed.
            if (fi.Rare == rare && fi.Lock == locks)
                _orderedFish.Add(fi);
        }

        if (big)
            _orderedFish.Sort(SortFishByWeight);
        else
            _orderedFish.Sort(SortFishByFishtankIDX);

        // Rows use negative real indexes. With 3 fish, minIndex is -3, and realIndex -2 maps to
        // entry 2.
        minIndex = -_orderedFish.Count;
    }

    public static int SortFishByWeight(AquaFishData a, AquaFishData b)
    {
        // Sorts by area ID in descending order, then by weight in descending order within an area.
        if (a.fishtankAreaID != b.fishtankAreaID)
            return a.fishtankAreaID > b.fishtankAreaID ? -1 : 1;
        else
        {
            if (a.Weight != b.Weight)
            {
                return a.Weight > b.Weight ? -1 : 1;
            }
            return 0;
        }
    }

    public static int SortFishByFishtankIDX(AquaFishData a, AquaFishData b)
    {
        if(a.fishtankIDX != b.fishtankIDX)
            return a.fishtankIDX > b.fishtankIDX ? -1 : 1;

        return 0;
    }
    
    private void OnInitializeFishItem(UnityEngine.GameObject go, int wrapIndex, int realIndex)
    {
        if (_orderedFish.Count == 0)
        {
            go.SetActive(false);
            return;
        }

        int index = realIndex * -1;
        // Rows outside the list are hidden; with three fish, for example, index 3 is hidden.
        if (index >= 0 && index < _orderedFish.Count)
        {
            go.SetActive(true);
            var listItem = go.GetComponent<FishTankListItem>();
            listItem.SetFish(_orderedFish[index]);
        }
        else
        {
            go.SetActive(false);
        }
    }
}
