/*
 * Sets only a transform's local z, keeping its local x and y.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void SetLocalPosZ(this Transform transform, float z)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, p.y, z);
    }
}
