/*
 * Moves a point toward a target by a fixed step on each axis, stopping exactly on the target
 * instead of passing it.
 */
using UnityEngine;

public class MathExt
{
    /// <summary>
    /// Each axis moves on its own, e.g. x from 0.8 toward 1 with speed 0.4 gives 1.2, clamped to 1.
    /// </summary>
    public static Vector3 LerpFixed(Vector3 from, Vector3 to, float speed)
    {
        Vector3 result = new Vector3(from.x, from.y, from.z);
        if (result.x > to.x)
        {
            result.x -= speed;
            if (result.x < to.x) result.x = to.x;
        }
        if (result.x < to.x)
        {
            result.x += speed;
            if (result.x > to.x) result.x = to.x;
        }
        if (result.y > to.y)
        {
            result.y -= speed;
            if (result.y < to.y) result.y = to.y;
        }
        if (result.y < to.y)
        {
            result.y += speed;
            if (result.y > to.y) result.y = to.y;
        }
        if (result.z > to.z)
        {
            result.z -= speed;
            if (result.z < to.z) result.z = to.z;
        }
        if (result.z < to.z)
        {
            result.z += speed;
            if (result.z > to.z) result.z = to.z;
        }
        return result;
    }
}
