// Stands in for UnityStandardAssets.ImageEffects.BlurOptimized (camera blur effect): plain, draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
	}
}
