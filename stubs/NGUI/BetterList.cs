// Replaces NGUI's BetterList: a list with a public size, indexer, Add, Clear and Release.
using System.Collections.Generic;

public class BetterList<T>
{
	readonly List<T> mList = new List<T>();

	public int size { get { return mList.Count; } }
	/// <summary>
	/// An index at or past size throws here, unlike NGUI's BetterList, which reads its buffer
	/// unchecked.
	/// </summary>
	public T this[int i] { get { return mList[i]; } set { mList[i] = value; } }
	public void Add(T item) { mList.Add(item); }
	public void Clear() { mList.Clear(); }
	public void Release() { mList.Clear(); }
}
