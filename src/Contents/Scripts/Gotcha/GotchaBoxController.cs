/*
 * Component whose only method, OnBoxOpen, has an empty body, so calling it does nothing.
 */
using UnityEngine;

public class GotchaBoxController : MonoBehaviour 
{
	public void OnBoxOpen()
	{
	}

}
