// Replaces NGUI's UIAtlas: an atlas prefab's component; holds no sprites (the art is not here).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
