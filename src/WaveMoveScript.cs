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
}
