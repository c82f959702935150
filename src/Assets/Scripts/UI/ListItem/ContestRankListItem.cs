/*
 * Fills one row of a contest ranking. SetRankListItem loads the player's profile, then
 * SetBasicInfo writes name, level, record and reward, and SetRanking styles the row by position.
 * SetBasicInfo and SetRanking are also public and take plain values, and myrank keeps the lighter
 * frame on a low-ranked row.
 */
using UnityEngine;

public class ContestRankListItem : UserListItem
{
    public UILabel rank1 = null;
    public UILabel rank4 = null;
    
    public GameObject rankDeco = null;
    
    public UILabel level = null;

    public UISprite icoReward = null;
    public UILabel txtReward = null;
    public UISprite icoRecord = null;
    public UILabel txtRecord = null;
    
    public UISprite imgFrame = null;

    static string[] icon_name = { "ico_fish", "ico_time" };
    
    /// <summary>
    /// Kept for OnInfoBtn, which opens the user info popup by this name.
    /// </summary>
    private string _userName = null;

    static Color frame1Color = new Color(0.3882353f, 0.3882353f, 0.3882353f); 
    static Color frame4Color = new Color(0.25490198f, 0.25490198f, 0.25490198f); 

    public void SetRankListItem(Contest.TournamentRank info, int ranking, byte ttype, Contest.TournamentReward reward)
    {
        profile.SetOtherProfile(info.socialType, info.socialIDX, info.profileType, info.pictureID);

        SetBasicInfo(info.userName, info.userLV, info.score, ttype, info.licenseID, reward);

        SetRanking(ranking);
    }

    public void SetBasicInfo(string uname, int lv, float score, byte ttype, byte lic, Contest.TournamentReward reward)
    {
        _userName = uname;
        NickName = _userName;

        level.text = lv.ToString();

        // Types below 5 show the score as it stands with the fish icon. Types 5 and above show it
        // as a time with two decimals, e.g. 7.5 gives 7.50s.
        if (ttype < 5)
        {
            icoRecord.spriteName = icon_name[0]; // ico_fish
            txtRecord.text = score.ToString();
        }
        else
        {
            icoRecord.spriteName = icon_name[1]; // ico_time
            txtRecord.text = string.Format("{0:n2}s", score);
        }

        icoReward.spriteName = PopupComponent.CurrencyIcon((SortID)reward.sortID);
        txtReward.text = reward.amount.ToString();
    }

    public void SetRanking(int ranking, bool myrank = false)
    {
        // Rankings below 4 use rank1, the decoration and the lighter frame. From 4 on, rank4 is
        // used and the frame is darker unless myrank is set.
        if (ranking < 4)
        {
            imgFrame.color = frame1Color;
            rank4.cachedGameObject.SetActive(false);
            rank1.cachedGameObject.SetActive(true);
            rankDeco.SetActive(true);
            rank1.text = ranking.ToString();
        }
        else
        {
            imgFrame.color = !myrank ? frame4Color : frame1Color;
            rank1.cachedGameObject.SetActive(false);
            rank4.cachedGameObject.SetActive(true);
            rankDeco.SetActive(false);
            rank4.text = ranking.ToString();
        }
    }

    public void OnInfoBtn()
    {
        PvPUserInfoPopup.Create(_userName);
    }
}
