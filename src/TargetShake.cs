/*
 * Kills running tweens, then moves the object 0.05 along local x and back over 0.1 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class TargetShake : MonoBehaviour
{
    public void DoShake()
    {
        transform.DOKill();
        transform.DOLocalMoveX(transform.localPosition.x + 0.05f, 0.05f).SetLoops(2, LoopType.Yoyo);
    }
}
