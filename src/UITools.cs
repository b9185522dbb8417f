/*
 * Returns the z Euler angle, in degrees, of the rotation that turns Vector3.up toward the given
 * direction.
 */
using UnityEngine;

public class UITools
{
    public static float GetUILookAtRotation(Vector3 dir)
    {
        Quaternion result = Quaternion.identity;
        result.SetFromToRotation(Vector3.up, dir);
        return result.eulerAngles.z;
    }
}
