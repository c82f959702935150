/*
 * Activates only the object at index in obj after deactivating all of them; an index outside obj
 * throws after everything is hidden.
 */
using UnityEngine;

public class TogleObject : MonoBehaviour
{
	public enum State { LOCK, OPEN, ACTIVE }
	public GameObject[] obj;
	public void SetTogleObject(int index)
	{
		for (int i = 0; i < obj.Length; ++i)
		{
			obj[i].SetActive(false);
		}
		obj[index].SetActive(true);
	}
}
