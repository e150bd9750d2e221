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
}
