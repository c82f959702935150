/*
 * Caches downloaded profile photos in memory, keyed by social id, with one dictionary per
 * supported social service; Init empties both. ProfileInfo reads it before downloading and adds
 * each texture it fetches.
 */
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

	/// <summary>
	/// Adding an existing key replaces its texture; social types other than Facebook and Google are
	/// ignored.
	/// </summary>
	public void AddProfile(SOCIAL_TYPE stype, string key, Texture value)
	{
		if (stype != SOCIAL_TYPE.FACEBOOK)
		{
			if (stype != SOCIAL_TYPE.GOOGLE)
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

	/// <summary>
	/// notLoaded separates a cache miss (true, null) from an unsupported social type (false, null),
	/// so a null result alone does not mean a download is worth trying.
	/// </summary>
	public Texture GetProfile(SOCIAL_TYPE stype, string key, ref bool notLoaded)
	{
		if (stype != SOCIAL_TYPE.FACEBOOK)
		{
			if (stype != SOCIAL_TYPE.GOOGLE)
			{
				notLoaded = false;
				return null;
			}
			if (this.googleProfile.ContainsKey(key))
			{
				notLoaded = false;
				return this.googleProfile[key];
			}
			notLoaded = true;
			return null;
		}
		else
		{
			if (this.facebookProfile.ContainsKey(key))
			{
				notLoaded = false;
				return this.facebookProfile[key];
			}
			notLoaded = true;
			return null;
		}
	}

	public void RemoveProfile(SOCIAL_TYPE stype, string key)
	{
		if (stype != SOCIAL_TYPE.FACEBOOK)
		{
			if (stype != SOCIAL_TYPE.GOOGLE)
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
