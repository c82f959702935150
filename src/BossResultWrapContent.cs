/*
 * Feeds the boss ranking into an NGUI UIWrapContent. Init keeps the results, sorts them from
 * highest to lowest damage and sets the scroll range, and the item callback registered in Awake
 * fills each row.
 */
using UnityEngine;

public class BossResultWrapContent : UIWrapContent
{
    BossResultList ranks;
    private void Awake()
    {
        onInitializeItem = OnInitializeRewardItem;
    }
    
    public void Init(BossResultList list, BossBattleInfo info)
    {
        // ranks is a struct copy but shares the same List object, so the in-place sort below also
        // orders ranks.list.
        ranks = list;
        list.list.Sort(SortDamage);

        int rank = list.list.FindAll(t => t.battleEnd == 1).Count;

        // With 4 entries whose battleEnd is 1, minIndex is -4, so real indices run down to -4;
        // OnInitializeRewardItem maps them back to 0 through 4.
        minIndex = -rank;
    }

    static int SortDamage(BossResultInfo a, BossResultInfo b)
    {
        // Returns 1 when a has less damage, so a=10 and b=20 puts b first, giving descending
        // order.
        return a.damage < b.damage ? 1 : (a.damage > b.damage ? -1 : 0);
    }
	
    void OnInitializeRewardItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Negative real indices are made positive; rows for an empty list or past its end are
		// hidden.
		int idx = realIndex >= 0 ? realIndex : -realIndex;

        if (ranks.Count == 0)
		{
			go.SetActive(false);
			return;
		}

		if (ranks.Count <= idx)
		{
			go.SetActive(false);
			return;
		}

		go.SetActive(true);

        float damage = 0;
        
        // Percent of the boss's max HP: exactly fishHPMax gives 100, zero gives 0, and otherwise
        // 250 of 1000 gives 25.
        if (ranks[idx].damage == ranks.fishHPMax)
            damage = 100f;
        else
        {
            if (ranks[idx].damage == 0)
                damage = 0;
            else
                damage = (float)ranks[idx].damage / (float)ranks.fishHPMax * 100f;
        }

        // Rank is the sorted position plus one; the last argument is true for the row whose
        // userName equals findUserName.
        go.GetComponent<BossResultListItem>().SetResult(ranks[idx], idx + 1, damage, ranks.findUserName.Equals(ranks[idx].userName));
	}
}
