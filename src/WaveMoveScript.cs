/*
 * Moves the object through a list of waypoints: at each one it waits StopTime, tweens its local
 * position there over moveTime, optionally turns by Rotate degrees about one local axis and faces
 * a look target every frame, then waits moveTime. After the last pass it can destroy itself.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class WaveMoveScript : MonoBehaviour
{
    [System.Serializable]
    public class moveData
    {
        public Transform pos;
        public float StopTime;
        public float RotateTime;
        public float Rotate;
        public float moveTime;
        public Ease Ease;
    }

    public List<moveData> movePos;
    public GamEnum.MoveType m_MoveType;
    public bool IsLookAtMoveDot;
    public Transform LookAtTargte;
    public int MovePeriod;
    public GamEnum.RotateType RotateType;
    public bool MoveOverIsDes;
    public bool Isinitialize;

    void Start()
    {
        if (Isinitialize)
        {
            // When this is set, movePos must hold at least one point.
            transform.localPosition = movePos[0].pos.localPosition;
        }
        StartCoroutine(Move());
    }

    /// <summary>One pass goes through the points in order; MovePeriod below 0 makes passes for ever.</summary>
    IEnumerator Move()
    {
        // A copy, so Yoyo's Reverse never reorders the inspector list.
        List<moveData> points = new List<moveData>(movePos);
        Vector3 axis = RotateType == GamEnum.RotateType.X ? Vector3.right : RotateType == GamEnum.RotateType.Y ? Vector3.up : Vector3.forward;
        // With points A, B, C, MovePeriod 2 and Yoyo, the visits are A, B, C, then C, B, A;
        // MovePeriod 0 makes no pass at all.
        for (int pass = 0; MovePeriod < 0 || pass < MovePeriod; pass++)
        {
            foreach (moveData md in points)
            {
                yield return new WaitForSeconds(md.StopTime);
                transform.DOLocalMove(md.pos.localPosition, md.moveTime).SetEase(md.Ease).OnUpdate(() =>
                {
                    if (IsLookAtMoveDot)
                    {
                        transform.LookAt(LookAtTargte != null ? LookAtTargte : md.pos);
                    }
                });
                if (md.Rotate != 0)
                {
                    Quaternion start = transform.localRotation;
                    // Rotate is added to the rotation held when this leg starts; only moveTime is
                    // waited on, so a longer RotateTime runs into the next leg.
                    DOTween.To(() => 0f, a => transform.localRotation = start * Quaternion.AngleAxis(a, axis), md.Rotate, md.RotateTime).SetEase(md.Ease);
                }
                yield return new WaitForSeconds(md.moveTime);
            }
            // Once stops after one pass, whatever MovePeriod says.
            if (m_MoveType == GamEnum.MoveType.Once)
            {
                break;
            }
            if (m_MoveType == GamEnum.MoveType.Yoyo)
            {
                points.Reverse();
            }
        }
        if (MoveOverIsDes)
        {
            Destroy(gameObject);
        }
    }
}
