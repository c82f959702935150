/*
 * Shows a mail entry carrying attached items and opens the item popup for it. SetMail stores the
 * item list before the base mail setup and then fills the slots. The open button refuses expired
 * letters. Already-read letters open the popup at once, and unread ones are first marked read
 * through a server request.
 */
using System;
using System.Collections.Generic;

public class ItemMailListItem : MailListItem
{
	public ItemIconInMail[] itemslots;

	private List<MailUI.ItemData> _items;

	public static long currentLetterIdx;

	public override void RefreshItem()
	{
		for (int i = 0; i < this.itemslots.Length; i++)
		{
			// Slots beyond the item count are marked empty. For example, 4 slots with 2 items
			// leave slots 2 and 3 empty.
			if (i < this._items.Count)
			{
				this.itemslots[i].Empty = false;
				this.itemslots[i].SetItem(this._items[i]);
			}
			else
			{
				this.itemslots[i].Empty = true;
			}
		}
	}

	public void SetMail(MailUI.LetterData letter, List<MailUI.ItemData> items)
	{
		// Items are stored first because RefreshItem reads _items.
		this._items = items;
		base.SetMail(letter);
		this.RefreshItem();
	}

	public void OnItemOpenBtn()
	{
		// An expired letter only shows a popup whose OK action runs RefreshMails. No request is
		// sent.
		if (this._letter.deleteTime < UtcTime.NowMillis)
		{
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn4"), PopupType.OK, SortID.GOLD, 0u, new Action(this.RefreshMails), null);
		}
		else
		{
			// The static index records which letter is being opened, before either the popup or
			// the read request.
			ItemMailListItem.currentLetterIdx = this._letter.letterIDX;
			if (base.Read)
			{
				ItemMailPopup.Create(this._letter, this._items);
			}
			else
			{
				// The popup for an unread letter opens only after the server confirms the read in
				// OnOpen.
				SingletonMonoBehaviour<NetworkManager>.Instance.SendReadLetter(this._letter.letterIDX, new Action<string, int>(this.OnOpen));
			}
		}
	}

	private void OnOpen(string json, int ret)
	{
		if (ret == 1)
		{
			// On ret 1 the letter is marked read locally before the popup opens. Other codes do
			// nothing.
			base.Read = true;
			this._letter.checkRead = 1;
			ItemMailPopup.Create(this._letter, this._items);
		}
	}
}
