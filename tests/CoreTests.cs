/*
 * Checks the core helpers directly, without a scripted run: the request cipher's round trip,
 * SafeGetValue's conversions and defaults, the separation of encrypted prefs from plain prefs, and
 * the nickname filter.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Rules of the project's own core that every job rests on.
public class CoreTests
{
	[Fact]
	public void RequestBodyRoundTripsThroughTheCipher()
	{
		var dic = new Dictionary<string, object> { { "nickName", "낚시왕" }, { "userID", 1001L } };
		string body = MUtil.AESEncrypt256(MUtil.Serialize(dic));
		// The key's absence shows that the body is not plain serialized JSON.
		Assert.DoesNotContain("userID", body);
		var back = MUtil.GetDictionaryByJson(MUtil.Decrypt256(body));
		Assert.Equal("낚시왕", back.SafeGetValue<string>("nickName"));
		Assert.Equal(1001L, back.SafeGetValue<long>("userID"));
	}

	[Fact]
	public void SafeGetValueConvertsAndDefaults()
	{
		var dic = MUtil.GetDictionaryByJson("{\"lv\":12,\"gold\":\"300\",\"rate\":1.5,\"sortID\":2,\"none\":null}");
		Assert.Equal((byte)12, dic.SafeGetValue<byte>("lv"));
		// A JSON string "300" still converts to a number.
		Assert.Equal(300u, dic.SafeGetValue<uint>("gold"));
		Assert.Equal(1.5f, dic.SafeGetValue<float>("rate"));
		Assert.Equal((SortID)2, dic.SafeGetValue<SortID>("sortID"));
		// A missing key yields the type's default.
		Assert.Equal(0, dic.SafeGetValue<int>("missing"));
		Assert.Null(dic.SafeGetValue<string>("none"));
		Assert.Equal(0, dic.SafeGetValue<int>("rateText" ));
	}

	[Fact]
	public void EncryptedPrefsStayApartFromPlainPrefs()
	{
		// Clears any plain key left behind by an earlier run, so that HasKey below tests only this
		// run.
		PlayerPrefs.DeleteKey("agree");
		EncryptedPlayerPrefs.SetString("agree", "yes");
		Assert.Equal("yes", EncryptedPlayerPrefs.GetString("agree"));
		Assert.False(PlayerPrefs.HasKey("agree"));
		PlayerPrefs.SetString("agree", "plain");
		// Writing the plain key does not change what the encrypted read returns.
		Assert.Equal("yes", EncryptedPlayerPrefs.GetString("agree"));
	}

	[Fact]
	public void NicknameCheckFindsBadWordsAndControlCharacters()
	{
		// An empty result means clean; otherwise the result is the offending part, either the word
		// or the control character.
		Assert.Equal(string.Empty, GameObjectUtil.CheckNick("Angler"));
		Assert.Equal("bigshit", GameObjectUtil.CheckNick("bigshit"));
		Assert.Equal("\t", GameObjectUtil.CheckNick("tab\tname"));
	}
}
