/*
 * Keeps the most recently woken ArrowController reachable through Instance, draws a wind direction
 * for each game, and when switched off stops one paradrop that is still active.
 */
using UnityEngine;

public class ArrowController : MonoBehaviour
{
    static ArrowController instance;
    public GameObject ArrowPool;
    public Camera CharactorCamera;
    public GamEnum.MoveCurveType m_MoveCurveType;
    public bool RaceCanShot;
    private int windDirection;

    public static ArrowController Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    public void StartGameRandomWinDirection()
    {
        // The integer overload excludes its maximum, so the direction is one of 0 to 4.
        windDirection = Random.Range(0, 5);
    }

    public void ParadropManangerSatusMananger(bool isOpen)
    {
        if (!isOpen)
        {
            foreach (ParadropMananger paradrop in FindObjectsOfType<ParadropMananger>())
            {
                if (paradrop.BoxCollider.enabled)
                {
                    paradrop.StopMove();
                    break;
                }
            }
        }
    }
}
