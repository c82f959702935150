/*
 * Shows up to two fishbook records for one fish in the area fish list. One record fills the first
 * slot and hides the second, and two or more fill both slots. An empty list leaves both slots
 * unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

// for AreaFishListPopup
public class AreaFishInfo : MonoBehaviour
{
    public CollectFishInfo[] fishInfo = new CollectFishInfo[2];

    public void Init(List<Collect.FishbookInfo> fish_book)
    {
        if(fish_book.Count == 0)
        {
            return;
        }
        else if(fish_book.Count == 1)
        {
            fishInfo[0].Init(fish_book[0].fishID, fish_book[0].appearID, fish_book[0].bestWeight, fish_book[0].bestStar);
            fishInfo[1].gameObject.SetActive(false);
        }
        else
        {
            // Only the first two records are used; any further entries are ignored.
            fishInfo[0].Init(fish_book[0].fishID, fish_book[0].appearID, fish_book[0].bestWeight, fish_book[0].bestStar);

            fishInfo[1].Init(fish_book[1].fishID, fish_book[1].appearID, fish_book[1].bestWeight, fish_book[1].bestStar);
        }
    }
}
