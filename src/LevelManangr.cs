using System.Collections.Generic;
using UnityEngine;

public class LevelManangr : MonoBehaviour
{
    static LevelManangr instance;
    public List<ScoreDot> ScoreList = new List<ScoreDot>();

    public static LevelManangr _instance()
    {
        if (instance == null)
        {
            instance = new GameObject("LevelManangr").AddComponent<LevelManangr>();
        }
        return instance;
    }

    // The level's own manager, with its score dots, is the live one.
    void Awake()
    {
        instance = this;
    }

    // HighMark: the lowest dot worth at least n, else the best one. LowGrade: the highest dot worth
    // at most (best worth - n - 1), else the lowest one.
    public Transform GetShotDot(int n, GamEnum.ScoreType type)
    {
        if (ScoreList.Count == 0)
        {
            return null;
        }

        ScoreDot best = ScoreList[0];
        ScoreDot lowest = ScoreList[0];
        foreach (ScoreDot dot in ScoreList)
        {
            if (dot.Score > best.Score)
            {
                best = dot;
            }
            if (dot.Score < lowest.Score)
            {
                lowest = dot;
            }
        }

        ScoreDot found = null;
        if (type == GamEnum.ScoreType.HighMark)
        {
            foreach (ScoreDot dot in ScoreList)
            {
                if (dot.Score >= n && (found == null || dot.Score < found.Score))
                {
                    found = dot;
                }
            }
            return found != null ? found.Tran : best.Tran;
        }

        int limit = best.Score - n - 1;
        foreach (ScoreDot dot in ScoreList)
        {
            if (dot.Score <= limit && (found == null || dot.Score > found.Score))
            {
                found = dot;
            }
        }
        return found != null ? found.Tran : lowest.Tran;
    }

    public void OpenEvent(Data data)
    {
        UIManager.Instance.GetUI<UIStatusView>().AddScore(data.grade, data.ArrowType);
    }
}

[System.Serializable]
public class ScoreDot
{
    public Transform Tran;
    public int Score;
}
