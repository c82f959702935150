// Account kind (GameManager.SocialType, sent as "socialType"): none yet, guest, Facebook, Google (3, GameManager.SocialIDX).
public enum SOCIAL_TYPE
{
	NONE = 0,
	GUEST = 1,
	FACEBOOK = 2,
	GOOGLE = 3,
}
