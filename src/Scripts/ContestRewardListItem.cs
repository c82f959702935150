using UnityEngine;


/// <summary>
/// Shows one reward tier as either a single rank or a rank range, with the amount and currency
/// icon.
/// </summary>
public class ContestRewardListItem : MonoBehaviour {

	public FixedUILabel rank ;
	public UILabel onlyrank ;
	public UILabel amount ;

	public UISprite icon ;

	public void Init(Contest.TournamentReward reward)
	{
		// When start and end ranks are equal, the tier covers one rank and shows a single number.
		if(reward.stRank == reward.endRank)
		{
			onlyrank.cachedGameObject.SetActive(true) ;
			rank.cachedGameObject.SetActive(false) ;
			onlyrank.text = reward.stRank.ToString() ;
		}
		else if(reward.endRank == 2000000000)
		{
			onlyrank.cachedGameObject.SetActive(true) ;
			rank.cachedGameObject.SetActive(false) ;
			onlyrank.text = Localization.Get("part") ;
		}
		else
		{
			onlyrank.cachedGameObject.SetActive(false) ;
			rank.cachedGameObject.SetActive(true) ;
			rank.SetText(reward.stRank, reward.endRank) ;
		}

		amount.text = reward.amount.ToString() ;
		icon.spriteName = PopupComponent.CurrencyIcon((SortID)reward.sortID) ;
	}
}
