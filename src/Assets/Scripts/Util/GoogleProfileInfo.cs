/*
 * Serializable data shape: an image object holding a url string.
 */
using System;

[System.Serializable]
public class GoogleProfileInfo
{
	[System.Serializable]
	public class Info
	{
		public string url;
	}

	public Info image;
}
