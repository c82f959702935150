// Account kind (GameManager.SocialType, sent as "socialType"): a guest is 0 (Login.ServerLogin logs SocialType 0 in at once), Google 3 (GameManager.SocialIDX).
public enum SOCIAL_TYPE
{
	NONE = 0,
	GUEST = NONE,
	FACEBOOK = 2,
	GOOGLE = 3,
}
