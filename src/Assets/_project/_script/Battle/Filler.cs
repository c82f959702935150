using UnityEngine;

/// A gauge's fill; nothing of it is called (BossResult.starGauge is only set in the prefab).
public class Filler : MonoBehaviour
{
}
