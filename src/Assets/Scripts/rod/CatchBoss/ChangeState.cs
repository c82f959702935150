/*
 * Shows one of the states objects at a time. Init activates an index without hiding others, and
 * SetState switches between them.
 */
using UnityEngine;

public class ChangeState : MonoBehaviour {
	public GameObject[] states;
	private int currentstate;
	public void Init(int v)
	{
		currentstate = v;
		states[v].SetActive(true);
	}
	public void SetState(int v)
	{
		if(v!=currentstate)
		{
			states[currentstate].SetActive(false);
			currentstate = v;
			states[currentstate].SetActive(true);
		}
	}
}
