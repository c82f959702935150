/*
 * Gives random points on a sphere of radius around this object.
 */
using UnityEngine;

public class FishTank : SingletonMonoBehaviour<FishTank>
{
    public float radius; // 반지름

    public Vector3 GetRandomPoint()
    {
        return UnityEngine.Random.onUnitSphere * radius + cachedTransform.position;
    }
}
