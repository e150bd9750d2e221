/*
 * After WaitTime, turns the object about one local axis in steps, forever: each step tweens an
 * angle to a new target, applied on top of the starting rotation, then waits RotateTime plus
 * StopTime.
 */
using System.Collections;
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

    void Start()
    {
        StartCoroutine(Turn());
    }

    /// <summary>Restart turns on by RoatateAngle each time; Yoyo turns there and back.</summary>
    IEnumerator Turn()
    {
        Quaternion start = transform.localRotation;
        Vector3 axis = M_Rotate == GamEnum.RotateType.X ? Vector3.right : M_Rotate == GamEnum.RotateType.Y ? Vector3.up : Vector3.forward;
        float angle = 0;
        float to = 0;
        yield return new WaitForSeconds(WaitTime);
        while (true)
        {
            // With RoatateAngle 90, Restart targets 90, 180, 270 and so on; Yoyo targets 90, 0,
            // 90, 0, since a non-zero target goes back to 0.
            to = IsRotation == GamEnum.LoopMode.Yoyo && to != 0 ? 0 : to + RoatateAngle;
            DOTween.To(() => angle, a =>
            {
                angle = a;
                transform.localRotation = start * Quaternion.AngleAxis(a, axis);
            }, to, RotateTime).SetEase(Ease);
            yield return new WaitForSeconds(RotateTime + StopTime);
        }
    }
}
