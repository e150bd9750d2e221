using UnityEngine;

public class UIStatusView : UIBase
{
    public int ArrowCount = 5;
    public bool IsWait;
    public GameObject nowCamera;
    public bool CannotGoon;
    public RectTransform CanvasTran;
    public Camera UiCamear;
    public GameObject HintPanel;

    public void ReduceArrowNum()
    {
        ArrowCount--;
    }

    public void AddScore(int score, GamEnum.ArrowType type = GamEnum.ArrowType.Player)
    {
        GamEnum.GamePattern pattern = GameManager.Instance.SetamePattern;
        if (pattern != GamEnum.GamePattern.PvpClassic && pattern != GamEnum.GamePattern.PvpRace)
        {
            GameManager.Instance.ThisNowScore += score;
            return;
        }

        if (type == GamEnum.ArrowType.Npc)
        {
            PvpMananger.Get().NpcShotScore += score;
        }
        else
        {
            PvpMananger.Get().PlyerPvpShotScore += score;
        }

        // The arrow's turn is over: a landed NPC arrow gives the view back to the player, a
        // landed player arrow gives it to the robot.
        RobotCameraController.Instance.MoveBwtweenCamera(type == GamEnum.ArrowType.Npc);
    }

    public void OutSideGetChange()
    {
        GameManager.Instance.HaveToChange = true;
    }

    public void CloseCamera(GameObject camera)
    {
        if (nowCamera != null)
        {
            nowCamera.SetActive(false);
        }
        nowCamera = camera;
        camera.SetActive(true);
    }

    // Classic PvP: true when the pair of arrows is decided, false on a tie.
    public bool ComputeScore()
    {
        var p = PvpMananger.Get();
        CannotGoon = ArrowCount <= 0;
        if (p.PlyerPvpShotScore == p.NpcShotScore)
        {
            return false;
        }
        p.PlyerPvpShotScore = 0;
        p.NpcShotScore = 0;
        return true;
    }
}
