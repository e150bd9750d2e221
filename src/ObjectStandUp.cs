/*
 * Forever, after waitTime, tips the target (StandUpGameobj, or this object when that is unset) by
 * standAngle about one local axis, holds it for DelayTime, then sets it back.
 */
using System.Collections;
using UnityEngine;

public class ObjectStandUp : MonoBehaviour
{
    public enum StandDirection
    {
        X,
        Y,
        Z
    }

    public GameObject StandUpGameobj;
    public float waitTime;
    public float ResetTime;
    public float DelayTime;
    public float standAngle;
    public bool IsRandom;
    public StandDirection stand;

    void Start()
    {
        StartCoroutine(Stand());
    }

    /// <summary>With IsRandom a stand-up happens on one draw in two; a failed draw waits ResetTime.</summary>
    IEnumerator Stand()
    {
        Transform target = StandUpGameobj != null ? StandUpGameobj.transform : transform;
        // Read once, so each cycle restores the rotation held at start rather than undoing the
        // tilt.
        Quaternion lying = target.localRotation;
        Vector3 axis = stand == StandDirection.X ? Vector3.right : stand == StandDirection.Y ? Vector3.up : Vector3.forward;
        while (true)
        {
            yield return new WaitForSeconds(waitTime);
            // Example: two failed draws followed by a success delay the tilt by waitTime plus
            // twice ResetTime.
            while (IsRandom && Random.Range(0, 2) == 0)
            {
                yield return new WaitForSeconds(ResetTime);
            }
            target.localRotation = lying * Quaternion.AngleAxis(standAngle, axis);
            yield return new WaitForSeconds(DelayTime);
            target.localRotation = lying;
        }
    }
}
