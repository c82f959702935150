/*
 * Shows one profile icon, either a built-in avatar sprite or a photo texture, and reports clicks
 * to ProfileSelectPopup. Another user's social photo comes from ProfileManager's cache or, on a
 * miss, from the GetProfile download coroutine, which caches the texture and falls back to the
 * base sprite on error. An inactive icon cannot start a coroutine, so it sets a flag and OnEnable
 * starts the download later. OnClick moves the popup's shared focus marker onto this icon.
 */
using System.Collections;
using UnityEngine;

public class ProfileInfo : CachedMonoBehaviour
{
	/// <summary>
	/// Sprite names for built-in avatars: ids 0 and 1 use the first, ids 2 to 4 the second, each
	/// with its own tint or gradient.
	/// </summary>
	private static readonly string[] baseProfile = new string[]
	{
		"ico_profile_base",
		"ico_profile_base2"
	};

	public UITexture texture;

	public UISprite sprite;

	public GameObject lockGo;

	/// <summary>
	/// Holds the type and id as passed in, before SetProfile remaps type 2, so OnClick reports the
	/// caller's original choice.
	/// </summary>
	private byte proType;

	private int proid;

	private bool loadProfile;

	private string scidx;

	private byte sctype;

	/// <summary>
	/// True on the icon holding the focus marker; OnClick clears it on the previous holder, which
	/// the private setter allows because both are this class.
	/// </summary>
	public bool hasFocus
	{
		get;
		private set;
	}

	private void OnEnable()
	{
		if (this.loadProfile)
		{
			this.loadProfile = false;
			base.StartCoroutine(this.GetProfile((SOCIAL_TYPE)this.sctype, this.scidx));
		}
	}

	/// <summary>
	/// Types 0 and 2 draw a built-in sprite. Type 1 hides the sprite and shows a photo only for
	/// socialType 1 or 3; a cache hit is shown at once, and a miss starts or defers a download.
	/// </summary>
	public void SetOtherProfile(byte socialType, string socialidx, byte ptype, int pid)
	{
		this.sctype = socialType;
		this.scidx = socialidx;
		this.proType = ptype;
		this.proid = pid;
		if (ptype == 0 || ptype == 2)
		{
			this.SetProfile(ptype, pid, false);
		}
		else if (ptype == 1)
		{
			this.sprite.cachedGameObject.SetActive(false);
			if (socialType == 3)
			{
				bool notLoaded = false;
				Texture profile = Singleton<ProfileManager>.Instance.GetProfile((SOCIAL_TYPE)socialType, socialidx, ref notLoaded);
				if (profile == null)
				{
					if (base.cachedGameObject.activeInHierarchy)
					{
						base.StartCoroutine(this.GetProfile((SOCIAL_TYPE)socialType, socialidx));
					}
					else
					{
						this.loadProfile = true;
					}
				}
				else
				{
					this.texture.cachedGameObject.SetActive(true);
					this.texture.mainTexture = profile;
				}
			}
			else if (socialType == 1)
			{
				bool notLoaded = false;
				Texture profile = Singleton<ProfileManager>.Instance.GetProfile((SOCIAL_TYPE)socialType, socialidx, ref notLoaded);
				if (profile == null)
				{
					if (base.cachedGameObject.activeInHierarchy)
					{
						base.StartCoroutine(this.GetProfile((SOCIAL_TYPE)socialType, socialidx));
					}
					else
					{
						this.loadProfile = true;
					}
				}
				else
				{
					this.texture.cachedGameObject.SetActive(true);
					this.texture.mainTexture = profile;
				}
			}
		}
	}

	/// <summary>
	/// Facebook takes one request whose response is the image; Google takes two, a JSON document
	/// parsed into GoogleProfileInfo and then the image at its image.url. Success caches the
	/// texture so later lookups skip the download; any error shows base sprite 0 instead.
	/// </summary>
	private IEnumerator GetProfile(SOCIAL_TYPE stype, string idx)
    {
		string url = null;
		SOCIAL_TYPE sOCIAL_TYPE = stype;
		if (sOCIAL_TYPE != SOCIAL_TYPE.FACEBOOK)
		{
			if (sOCIAL_TYPE != SOCIAL_TYPE.GOOGLE)
			{
				yield break;
			}
			using (WWW www = new WWW(GameObjectUtil.GetGooglePictureURL(idx)))
			{
				yield return www;
				if (string.IsNullOrEmpty(www.error))
				{
					GoogleProfileInfo info = JsonUtility.FromJson<GoogleProfileInfo>(www.text);
					using (WWW www2 = new WWW(info.image.url))
					{
						yield return www2;
						if (string.IsNullOrEmpty(www2.error))
						{
							this.texture.cachedGameObject.SetActive(true);
							this.texture.mainTexture = www2.texture;
							Singleton<ProfileManager>.Instance.AddProfile(stype, idx, www2.texture);
						}
						else
						{
							this.SetProfile(0, 0, false);
						}
					}
				}
				else
				{
					this.SetProfile(0, 0, false);
				}
			}
		}
		else
		{
			url = GameObjectUtil.GetFacebookPictureURL(idx);
			using (WWW www = new WWW(url))
			{
				yield return www;
				if (string.IsNullOrEmpty(www.error))
				{
					this.texture.cachedGameObject.SetActive(true);
					this.texture.mainTexture = www.texture;
					Singleton<ProfileManager>.Instance.AddProfile(stype, idx, www.texture);
				}
				else
				{
					this.SetProfile(0, 0, false);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Type 2 is stored as given but drawn as base sprite 0, so SetProfile(2, 3) stores 2 and 3 yet
	/// shows the untinted first icon. Type 0 ids outside 0..4 keep the previous sprite name and
	/// colors.
	/// </summary>
	public void SetProfile(byte ptype, int pid, bool hfo = false)
	{
		this.hasFocus = hfo;
		this.proType = ptype;
		this.proid = pid;
		if (ptype == 2)
		{
			ptype = 0;
			pid = 0;
		}
		if (ptype == 0)
		{
			this.texture.cachedGameObject.SetActive(false);
			this.sprite.cachedGameObject.SetActive(true);
			this.sprite.atlas = AssetManager.LoadPrefab("uiatlas", "UIAtlas", "Assets/Contents/Atlas/UIAtlas.prefab").GetComponent<UIAtlas>();
			if (pid == 0)
			{
				this.sprite.spriteName = ProfileInfo.baseProfile[0];
				this.sprite.applyGradient = false;
				this.sprite.color = Color.white;
			}
			else if (pid == 1)
			{
				this.sprite.spriteName = ProfileInfo.baseProfile[0];
				this.sprite.applyGradient = true;
				this.sprite.gradientTop = GameObjectUtil.CreateColor(255, 47, 0, 255);
				this.sprite.gradientBottom = GameObjectUtil.CreateColor(0, 139, 255, 255);
				this.sprite.color = Color.white;
			}
			else if (pid == 2)
			{
				this.sprite.spriteName = ProfileInfo.baseProfile[1];
				this.sprite.applyGradient = false;
				this.sprite.color = Color.white;
			}
			else if (pid == 3)
			{
				this.sprite.spriteName = ProfileInfo.baseProfile[1];
				this.sprite.applyGradient = false;
				this.sprite.color = GameObjectUtil.CreateColor(34, 191, 255, 255);
			}
			else if (pid == 4)
			{
				this.sprite.spriteName = ProfileInfo.baseProfile[1];
				this.sprite.color = Color.white;
				this.sprite.applyGradient = true;
				this.sprite.gradientTop = GameObjectUtil.CreateColor(255, 0, 153, 255);
				this.sprite.gradientBottom = GameObjectUtil.CreateColor(0, 244, 255, 255);
			}
			if (this.lockGo != null)
			{
				this.lockGo.SetActive(false);
			}
		}
		else if (ptype == 1)
		{
			this.texture.mainTexture = GameManager.UserProfile;
			this.texture.cachedGameObject.SetActive(true);
			this.sprite.cachedGameObject.SetActive(false);
			if (this.lockGo != null)
			{
				this.lockGo.SetActive(false);
			}
		}
	}

	/// <summary>
	/// A visible lock ignores the click. The marker's current parent icon is found through
	/// GetComponentInParent and loses its flag before the marker moves here.
	/// </summary>
	private void OnClick()
	{
		if (this.lockGo != null && this.lockGo.activeSelf)
		{
			return;
		}
		ProfileSelectPopup.Instance.SetProfileInfo(this.proType, this.proid);
		ProfileInfo componentInParent = ProfileSelectPopup.Instance.focus.GetComponentInParent<ProfileInfo>();
		if (componentInParent != null)
		{
			componentInParent.hasFocus = false;
		}
		this.hasFocus = true;
		ProfileSelectPopup.Instance.focus.parent = this.cachedTransform;
		ProfileSelectPopup.Instance.focus.localPosition = Vector3.zero;
		ProfileSelectPopup.Instance.focus.gameObject.SetActive(true);
	}
}
