/*
 * Serialized holder for a UI name and two string values.
 */
using UnityEngine;

public class StackableUIParam : MonoBehaviour
{
	public string uiName;
	public string value1;
	public string value2;
}
