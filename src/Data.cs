/*
 * Field-only holder pairing a Transform with its ArrowType, grade, count and score.
 */
using UnityEngine;

public class Data
{
    public string name;
    public Transform arrow;
    public int grade;
    public bool IsSetParent;
    public GamEnum.ArrowType ArrowType;
    public int count;
    public int score;
}
