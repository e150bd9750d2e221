/*
 * Component holding tweens for TweenMananger.StopTween to pause as a group.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class TweenStateBasic : MonoBehaviour
{
    public List<Tween> tweens = new List<Tween>();
}
