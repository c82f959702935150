/*
 * Small helpers used across the UI: mapping Unity's system language to a two-letter upper-case
 * code, testing whether an array holds an item, turning a SortID or a ShopUI.Tab into an int or a
 * list index, and formatting numbers through GameObjectUtil.
 */
using UnityEngine;

/// Extension methods of the game's types.
public static class ExtensionMethods
{
	/// Two-letter ISO 639-1 code, upper case ("KO", "EN"...); English when unknown.
	public static string ConvertToISO639Code(this SystemLanguage language)
	{
		// All three Chinese variants give "ZH", so simplified and traditional are not told apart;
		// any language not listed, Unknown included, falls to "EN".
		switch (language)
		{
			case SystemLanguage.Afrikaans: return "AF";
			case SystemLanguage.Arabic: return "AR";
			case SystemLanguage.Basque: return "EU";
			case SystemLanguage.Belarusian: return "BE";
			case SystemLanguage.Bulgarian: return "BG";
			case SystemLanguage.Catalan: return "CA";
			case SystemLanguage.Chinese: return "ZH";
			case SystemLanguage.ChineseSimplified: return "ZH";
			case SystemLanguage.ChineseTraditional: return "ZH";
			case SystemLanguage.Czech: return "CS";
			case SystemLanguage.Danish: return "DA";
			case SystemLanguage.Dutch: return "NL";
			case SystemLanguage.Estonian: return "ET";
			case SystemLanguage.Faroese: return "FO";
			case SystemLanguage.Finnish: return "FI";
			case SystemLanguage.French: return "FR";
			case SystemLanguage.German: return "DE";
			case SystemLanguage.Greek: return "EL";
			case SystemLanguage.Hebrew: return "HE";
			case SystemLanguage.Hungarian: return "HU";
			case SystemLanguage.Icelandic: return "IS";
			case SystemLanguage.Indonesian: return "ID";
			case SystemLanguage.Italian: return "IT";
			case SystemLanguage.Japanese: return "JA";
			case SystemLanguage.Korean: return "KO";
			case SystemLanguage.Latvian: return "LV";
			case SystemLanguage.Lithuanian: return "LT";
			case SystemLanguage.Norwegian: return "NO";
			case SystemLanguage.Polish: return "PL";
			case SystemLanguage.Portuguese: return "PT";
			case SystemLanguage.Romanian: return "RO";
			case SystemLanguage.Russian: return "RU";
			case SystemLanguage.SerboCroatian: return "SH";
			case SystemLanguage.Slovak: return "SK";
			case SystemLanguage.Slovenian: return "SL";
			case SystemLanguage.Spanish: return "ES";
			case SystemLanguage.Swedish: return "SV";
			case SystemLanguage.Thai: return "TH";
			case SystemLanguage.Turkish: return "TR";
			case SystemLanguage.Ukrainian: return "UK";
			case SystemLanguage.Vietnamese: return "VI";
			default: return "EN";
		}
	}

	public static bool Contain<T>(this T[] array, T item)
	{
		// Array.IndexOf compares with the element type's default equality and throws
		// ArgumentNullException when the array itself is null.
		return System.Array.IndexOf(array, item) >= 0;
	}

	public static int ToInt(this SortID sid)
	{
		return (int)sid;
	}

	/// Index in InventoryUI.tabs of an INVEN_* tab.
	public static int InvenIndex(this ShopUI.Tab tab)
	{
		// Subtracting two enum members gives their int distance; INVEN_ROD is the first member, so
		// INVEN_BAIT gives 3, while any SHOP_* tab gives 7 or more, outside the inventory range.
		return tab - ShopUI.Tab.INVEN_ROD;
	}

	/// Index in ShopUI.tabs of a SHOP_* tab.
	public static int ShopIndex(this ShopUI.Tab tab)
	{
		// SHOP_JEWEL is member 7, so SHOP_LINE (11) gives 4; INVEN_* tabs give negative numbers.
		return tab - ShopUI.Tab.SHOP_JEWEL;
	}

	public static string GetDecimalStringThree(this int value)
	{
		// The int and uint forms both forward to GameObjectUtil, so either kind of number is
		// formatted the same way.
		return GameObjectUtil.GetDecimalStringThree(value);
	}

	public static string GetDecimalStringThree(this uint value)
	{
		return GameObjectUtil.GetDecimalStringThree(value);
	}
}
