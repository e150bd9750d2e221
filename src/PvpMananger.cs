using UnityEngine;

public class PvpMananger : MonoBehaviour
{
    static PvpMananger instance;
    public int PlyerPvpShotScore;
    public int NpcShotScore;

    public static PvpMananger Get()
    {
        if (instance == null)
        {
            instance = new GameObject("PvpMananger").AddComponent<PvpMananger>();
        }
        return instance;
    }
}
