using System.Collections.Generic;
using UnityEngine;

public class ProfileManager : Singleton<ProfileManager>
{
	private Dictionary<string, Texture> googleProfile = new Dictionary<string, Texture>();

	private Dictionary<string, Texture> facebookProfile = new Dictionary<string, Texture>();

	public void Init()
	{
		this.googleProfile.Clear();
		this.facebookProfile.Clear();
	}

	public void AddProfile(SOCIAL_TYPE stype, string key, Texture value)
	{
		SOCIAL_TYPE sOCIAL_TYPE = stype;
		if (sOCIAL_TYPE != SOCIAL_TYPE.FACEBOOK)
		{
			if (sOCIAL_TYPE != SOCIAL_TYPE.GOOGLE)
			{
			}
			else if (this.googleProfile.ContainsKey(key))
			{
				this.googleProfile[key] = value;
			}
			else
			{
				this.googleProfile.Add(key, value);
			}
		}
		else if (this.facebookProfile.ContainsKey(key))
		{
			this.facebookProfile[key] = value;
		}
		else
		{
			this.facebookProfile.Add(key, value);
		}
	}

	public Texture GetProfile(SOCIAL_TYPE stype, string key, ref bool df)
	{
		SOCIAL_TYPE sOCIAL_TYPE = stype;
		if (sOCIAL_TYPE != SOCIAL_TYPE.FACEBOOK)
		{
			if (sOCIAL_TYPE != SOCIAL_TYPE.GOOGLE)
			{
				df = false;
				return null;
			}
			if (this.googleProfile.ContainsKey(key))
			{
				df = false;
				return this.googleProfile[key];
			}
			df = true;
			return null;
		}
		else
		{
			if (this.facebookProfile.ContainsKey(key))
			{
				df = false;
				return this.facebookProfile[key];
			}
			df = true;
			return null;
		}
	}

	public void RemoveProfile(SOCIAL_TYPE stype, string key)
	{
		SOCIAL_TYPE sOCIAL_TYPE = stype;
		if (sOCIAL_TYPE != SOCIAL_TYPE.FACEBOOK)
		{
			if (sOCIAL_TYPE != SOCIAL_TYPE.GOOGLE)
			{
				return;
			}
			this.googleProfile.Remove(key);
		}
		else
		{
			this.facebookProfile.Remove(key);
		}
	}
}
