/*
 * Popup where the player picks a profile icon from a grid of ProfileInfo items. Create
 * instantiates the prefab under PopupManager, and Init stores the current choice, sizes and fills
 * the grid, then opens it. Clicks on icons come back through the static Instance into
 * SetProfileInfo, which tracks the pending choice and shows the select button only when it differs
 * from UserData. OnSelectBtn sends the change, and UserData is updated only after the server
 * answers with 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProfileSelectPopup : DisappearPopupUI
{
	public Transform focus;

	public UIGrid icoList;

	public GameObject selectBtn;

	private static ProfileSelectPopup instance;

	private int profile_count;

	/// <summary>
	/// Pending choice; it can differ from UserData until the server accepts it, and only this class
	/// reads it.
	/// </summary>
	public byte profileType
	{
		private get;
		set;
	}

	public int profileID
	{
		private get;
		set;
	}

	public static ProfileSelectPopup Instance
	{
		get
		{
			return ProfileSelectPopup.instance;
		}
	}

	private void Awake()
	{
		ProfileSelectPopup.instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		ProfileSelectPopup.instance = null;
	}

	public static void Create(byte ptype, int pid)
	{
		GameObject original = AssetManager.LoadPrefab("uiprefab", "ProfileSelectPopup", "Assets/Contents/Prefab/Lobby/ProfileSelectPopup.prefab");
		GameObject gameObject = NGUITools.AddChild(SingletonMonoBehaviour<PopupManager>.Instance.cachedGameObject, original);
		gameObject.GetComponent<ProfileSelectPopup>().Init(ptype, pid);
	}

	/// <summary>
	/// Grid child index maps to an icon: with a social login child 0 is the user's own photo and
	/// child i from 1 is built-in id i - 1, so child 3 calls SetProfile(0, 2); without one, child i
	/// is built-in id i. Children at or past profile_count are hidden.
	/// </summary>
	private void SetIconList()
	{
		List<Transform> childList = this.icoList.GetChildList();
		for (int i = 0; i < childList.Count; i++)
		{
			ProfileInfo profile = childList[i].GetComponent<ProfileInfo>();
			bool selected = false;
			bool focused = profile.hasFocus;
			if (i >= this.profile_count)
			{
				profile.cachedGameObject.SetActive(false);
			}
			else
			{
				if ((SOCIAL_TYPE)GameManager.SocialType != SOCIAL_TYPE.NONE)
				{
					if (i == 0)
					{
						if (this.profileType == 1)
						{
							selected = true;
							focused = true;
						}
						else
						{
							// An icon that held the marker but no longer matches the choice hides
							// the marker, since the marker stays parented to that icon.
							if (focused)
							{
								this.focus.gameObject.SetActive(false);
							}
							focused = false;
						}
						profile.SetProfile(1, 0, focused);
					}
					else if (i < 6)
					{
						if (this.profileType == 0 && this.profileID == i - 1)
						{
							selected = true;
							focused = true;
						}
						else
						{
							if (focused)
							{
								this.focus.gameObject.SetActive(false);
							}
							focused = false;
						}
						profile.SetProfile(0, i - 1, focused);
					}
					else
					{
						if (this.profileType == 2 && this.profileID == i - 5)
						{
							selected = true;
							focused = true;
						}
						else
						{
							if (focused)
							{
								this.focus.gameObject.SetActive(false);
							}
							focused = false;
						}
						profile.SetProfile(2, i - 5, focused);
					}
				}
				else if (i < 5)
				{
					if (this.profileType == 0 && this.profileID == i)
					{
						selected = true;
						focused = true;
					}
					else
					{
						if (focused)
						{
							this.focus.gameObject.SetActive(false);
						}
						focused = false;
					}
					profile.SetProfile(0, i, focused);
				}
				else
				{
					if (this.profileType == 2 && this.profileID == i - 4)
					{
						selected = true;
						focused = true;
					}
					else
					{
						if (focused)
						{
							this.focus.gameObject.SetActive(false);
						}
						focused = false;
					}
					profile.SetProfile(2, i - 4, focused);
				}
				// The matching icon receives the focus marker at its local origin.
				if (selected)
				{
					this.focus.parent = childList[i].transform;
					this.focus.localPosition = Vector3.zero;
					this.focus.gameObject.SetActive(true);
				}
			}
		}
	}

	private void Init(byte ptype, int pid)
	{
		this.SetProfileInfo(ptype, pid);
		// Five icons without a social login, six with one, the extra being the user's photo at
		// child 0.
		this.profile_count = (((SOCIAL_TYPE)GameManager.SocialType == SOCIAL_TYPE.NONE) ? 5 : 6);
		this.SetIconList();
		// Runs after SetIconList, so the popup opens with the marker placed on the current choice
		// but hidden until an icon is clicked.
		this.focus.gameObject.SetActive(false);
		this.Open();
	}

	public void SetProfileInfo(byte ptype, int pid)
	{
		this.profileType = ptype;
		this.profileID = pid;
		this.selectBtn.SetActive(this.profileType != Singleton<UserData>.Instance.profileType || this.profileID != Singleton<UserData>.Instance.profileID);
	}

	public void OnSelectBtn()
	{
		if (this.profileType != Singleton<UserData>.Instance.profileType || this.profileID != Singleton<UserData>.Instance.profileID)
		{
			Dictionary<string, object> dic = new Dictionary<string, object>
			{
				{
					"profileType",
					this.profileType
				},

				{
					"pictureID",
					this.profileID
				}
			};
			SingletonMonoBehaviour<NetworkManager>.Instance.SendWithDictionary(GameManager.GameIP, 11001, 1108, new Action<string, int>(this.OnProfileChange), dic, true, true, PopupType.YES_NO);
		}
	}

	private void OnProfileChange(string json, int ret)
	{
		if (ret == 1)
		{
			Singleton<UserData>.Instance.profileType = this.profileType;
			Singleton<UserData>.Instance.profileID = this.profileID;
		}
	}
}
