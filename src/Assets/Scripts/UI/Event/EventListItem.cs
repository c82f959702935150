/*
 * One entry in the event list. Init links its drag handler to both scroll views, sets a localized
 * title and starts an optional end-time countdown, and a click opens the popup for its event.
 */
using UnityEngine;

public class EventListItem : ListItem
{
	public GameEventIDs eventID;
	public UILabel titleLb;
	public MTimer endTimer;

	public void Init(UIScrollView horizonSv, UIScrollView verticalSv)
	{
		var bdsv = GetComponent<DragBothScrollView> ();
		bdsv.verticalScrollView = verticalSv;
		bdsv.horizonScrollView = horizonSv;

		// The key is built from the enum's integer, so an ID of 3 reads "gameeventtitle3".
		titleLb.text = Localization.Get("gameeventtitle" + (int)eventID);

		var einfo = GameEvent.Instance.GetEventInfo (eventID);
		if (endTimer != null)
		{
			endTimer.StartTimer(einfo.endTime, null, Timer_Display_Type.HOUR_MIN_SEC, null);
		}
	}

	protected override void OnClick ()
	{
		base.OnClick ();

		switch(eventID)
		{
		case GameEventIDs.LevelUp:
			LevelUpEventPopup.Create ();
			break;
		case GameEventIDs.RelaySpend:
			UseMoneyEventPopup.Create ();
			break;
		// AccumSpend, EventFish and WordFish open nothing on click.
		case GameEventIDs.AccumSpend:
			break;
		case GameEventIDs.Connect:
			ConnectEventPopup.Create ();
			break;
		case GameEventIDs.UseEnergy:
			UseEnergyEventPopup.Create ();
			break;
		case GameEventIDs.EventFish:
			break;
		case GameEventIDs.WordFish:
			break;
		case GameEventIDs.NewUser:
			NewUserEventPopup.Create ();
			break;
        case GameEventIDs.PvP:
            PvPEventPopup.Create();
            break;
		}
	}
}
