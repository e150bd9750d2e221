using DG.Tweening;
using UnityEngine;

public class ObjectRotate : MonoBehaviour
{
    public float RoatateAngle;
    public float RotateTime;
    public GamEnum.RotateType M_Rotate;
    public GamEnum.LoopMode IsRotation;
    public Ease Ease;
    public float StopTime;
    public float WaitTime;
}
