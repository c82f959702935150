/// 멤버십 등급 구분
public static class MemberGrade
{
	// 멤버십 없음
	public const UserData.MembershipGrade GUEST = UserData.MembershipGrade.NORMAL;
}
