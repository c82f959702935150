using UnityEngine;

/// <summary>
/// List item adding a name label and profile picture; both setters skip their work when the widget
/// is unassigned.
/// </summary>
public class UserListItem : ListItem {
	public ProfileInfo profile;
	public UILabel userName;

	protected string NickName {
		set { if (userName != null) userName.text = value; }
	}

	public void SetProfilePicture (byte profiletype, int profileid, byte socialType, string socialid) {
		if (profile != null) profile.SetOtherProfile (socialType, socialid, profiletype, profileid);
	}
}
