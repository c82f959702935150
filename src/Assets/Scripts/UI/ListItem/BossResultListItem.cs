/*
 * Fills one row of a boss result table from a BossResultInfo, plus the rank, damage ratio and
 * finder flag given by the caller.
 */
using UnityEngine;

public class BossResultListItem : MonoBehaviour
{
    public UILabel username = null;
    public FixedUILabel damageRatio = null;
    public UILabel reward = null;
    public GameObject no1 = null;
    public GameObject onparty = null;
    public GameObject noparty = null;
    public GameObject finder = null;
    
    public void SetResult(BossResultInfo info, int rank, float dratio, bool findername)
    {
        no1.SetActive(rank == 1);
        reward.text = info.amount.ToString();
        username.text = info.userName;
        damageRatio.text = dratio;
        
        finder.SetActive(findername);

        // Rank 1 never shows onparty. Other ranks show it when battleEnd is 1, while noparty
        // follows battleEnd 0 at any rank.
        onparty.SetActive((rank == 1 ? false : (info.battleEnd == 1)));
        noparty.SetActive(info.battleEnd == 0);
    }

}
