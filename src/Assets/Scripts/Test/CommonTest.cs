/*
 * On Awake computes the dot and cross products of the two world positions, keeping neither.
 */
using UnityEngine;

public class CommonTest : MonoBehaviour
{
    public Transform a;
    public Transform b;

    void Awake()
    {
        float res = Vector3.Dot(a.position, b.position);
        Vector3 cr = Vector3.Cross(a.position, b.position);
    }
}
