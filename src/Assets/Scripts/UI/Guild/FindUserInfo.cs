using System;

/// 길드 초대할 유저 검색 결과 (9214)
[Serializable]
public class FindUserInfo
{
	public string userName;
	public uint userLV;
	public byte licenseID;
	public byte socialType;
	public string socialIDX;
	public byte profileType;
	public int pictureID;
}
