/*
 * Mail list row. SetMail stores the letter, shows its read state and text, and starts the expiry
 * countdown. Opening an expired letter offers to remove it, a read letter opens the mail popup
 * directly, and an unread letter is first marked read by the server. Letter type 0 builds its text
 * from localization keys, while type 1 shows its title and body as given.
 */
using UnityEngine;

public class MailListItem : ListItem
{
	#region Public Field
	public UILabel title;
	public UILabel msg;
	public MTimer remainTimer;
	public GameObject icon;
	public GameObject readIcon;
	public GameObject guildIcon;
	public GameObject readGuildIcon;
	#endregion

	#region Field
	WidgetColor _wcolor;
	WidgetColor[] wcolors;
	protected MailUI.LetterData _letter;
	private bool _read;
	#endregion

	#region Property
	public long IDX
	{
		get
		{
			return _letter.letterIDX;
		}
	}

	public bool Read
	{
		get
		{
			return _read;
		}

		set
		{
			_read = value;

			_wcolor.SetEnable(!value);
			for (int i = 0; i < wcolors.Length; ++i)
			{
				wcolors[i].SetEnable(!value);
			}

			// Letter types other than 0 and 1 leave all four icons as they were.
			if (_letter.letterType == 0)
			{
				icon.SetActive(!value);
				readIcon.SetActive(value);
				guildIcon.SetActive(false);
				readGuildIcon.SetActive(false);
			}
			else if (_letter.letterType == 1)
			{
				icon.SetActive(false);
				readIcon.SetActive(false);
				guildIcon.SetActive(!value);
				readGuildIcon.SetActive(value);
			}
		}
	}
	#endregion

	public void SetMail(MailUI.LetterData letter)
	{
		_letter = letter;
		// Both are cached before Read is assigned below, because the Read setter uses them.
		_wcolor = GetComponent<WidgetColor>();
		wcolors = GetComponentsInChildren<WidgetColor>(true);
		Read = letter.checkRead == 1;
		remainTimer.StartTimer(letter.deleteTime, OnMailExpire);
		if (letter.letterType == 0)
		{
			title.text = Localization.Get("mailtitle" + letter.title);

			// For type 0, document must be a numeric string or int.Parse throws. Ids 3101 to 3106
			// share one text filled with (id - 3100) * 5, so 3103 gives 15.
			int titleType = int.Parse(letter.document);
			if (titleType >= 3101 && titleType <= 3106)
			{
				msg.text = string.Format(Localization.Get("mailtext3101"), (titleType - 3100) * 5);
			}
			else
			{
				msg.text = Localization.Get("mailtext" + letter.document);
			}
		}
		else if (letter.letterType == 1)
		{
			title.text = letter.title;
			msg.text = letter.document;
		}
	}

	#region Events
	void OnMailExpire()
	{
		remainTimer.TimerLabel = "-";
	}

	public void OnOpenBtn()
	{
		if (_letter.deleteTime < UtcTime.NowMillis)
		{
			// Pressing OK runs RefreshMails, which removes this letter from the mail list.
			PopupManager.Instance.ShowPopup(string.Empty, Localization.Get("mailwarn4"), PopupType.OK, SortID.GOLD, 0u, RefreshMails);
			return;
		}

		if (Read)
		{
			MailPopup.Create(1, _letter);
		}
		else
		{
			NetworkManager.Instance.SendReadLetter(_letter.letterIDX, OnOpen);
		}
	}

	protected void RefreshMails()
	{
		MailUI.Instance.RemoveLetter(_letter.letterIDX);
	}

	private void OnOpen(string json, int ret)
	{
		switch (ret)
		{
			// Only result 1 marks the letter read locally and opens it; any other result leaves
			// the row unchanged.
			case 1:
				{
					Read = true;
					_letter.checkRead = 1;
					MailPopup.Create(1, _letter);
				}
				break;
		}
	}
	#endregion
}
