/*
 * Generic message box driven by PopupManager, with OK, yes/no and currency variants. SetPopup
 * fills the view from a description and shows it; enabling and disabling push and pop it on the UI
 * stack. The buttons close through PopupManager before running the stored callback, and Back maps
 * the back action to the button the popup type allows.
 */
using UnityEngine;

public class PopupComponent : CachedMonoBehaviour, IStackable
{
	public UILabel title;
	public UILabel text;
	public GameObject okButton;
	public GameObject yesButton;
	public GameObject noButton;
	public UISprite currencyIcon;
	public UILabel currencyAmount;
	public GameObject currency;

	System.Action onYes;
	System.Action onNo;
	PopupType type;
	/// <summary>
	/// Indexed by the SortID value as an int, so the order must follow that enum; empty entries
	/// show no icon.
	/// </summary>
	public static string[] currencyicon = new string[]{
		string.Empty,
		"ico_b1_gold",
		"ico_b2_jew",
		"ico_b0_ener",
		"ico_c_xp0",
		"ico_ticket_pp0",
		"ico_ticket_pp1",
		string.Empty,
		"ico_g_gcoin",
	};

	public static string CurrencyIcon(SortID sid)
	{
		return currencyicon[(int)sid];
	}
	/// <summary>
	/// Joins the UI stack while visible so the back action reaches this popup.
	/// </summary>
	void OnEnable()
	{
		UIManager.PushStackable(this, false);
	}
	
	void OnDisable()
	{
		UIManager.PopStackable();
	}

	/// <summary>
	/// OK popups show only the OK button; every other type shows yes and no, and only the currency
	/// type shows the amount and icon.
	/// </summary>
	public void SetPopup(PopupManager.PopupDescription desc)
	{
		text.text =  desc.text;

		okButton.SetActive(desc.type == PopupType.OK);
		yesButton.SetActive(desc.type != PopupType.OK);
		noButton.SetActive(desc.type != PopupType.OK);
		currency.SetActive(desc.type == PopupType.CURRENCY);
		currencyAmount.text = desc.currencyAmount.ToString();
		currencyIcon.spriteName = currencyicon[desc.sid.ToInt()];
		currencyIcon.MakePixelPerfect();
		onYes = desc.onYes;
		onNo = desc.onNo;
		type = desc.type;
		cachedGameObject.SetActive(true);
	}

	/// <summary>
	/// Closes first, which may bring back a stacked popup, then runs the callback, which may open
	/// another popup on top of it.
	/// </summary>
	public void OnYes()
	{
		PopupManager.Instance.ClosePopup();
		PopupManager.Instance.PlayPositive();
		if(onYes != null)
		{
			onYes();
		}
	}

	public void OnNo()
	{
		PopupManager.Instance.ClosePopup();
		PopupManager.Instance.PlayNagative();
		if(onNo != null)
		{
			onNo();
		}
	}

	/// <summary>
	/// Back acts as OK for OK popups and as No for yes/no and currency popups; other types ignore
	/// it.
	/// </summary>
	public void Back()
	{
		if(type == PopupType.OK)
		{
			OnYes();
		}
		else if(type == PopupType.YESNO || type == PopupType.CURRENCY)
		{
			OnNo();
		}
	}

	public bool isTop { get; set; }
	public void Open() { cachedGameObject.SetActive(true); }
	public void OnTop(){}
	public void OnBottom(bool ispopup){}

	/// <summary>
	/// During a tutorial wait step, opening this popup moves the tutorial on.
	/// </summary>
	public void OnOpen()
	{
		if(TutorialProcess.Instance != null && TutorialProcess.Instance.ctype == TutorialObject.TutorialType.Wait)
		{
			TutorialProcess.Instance.WaitTouchNext();
		}
	}
}
