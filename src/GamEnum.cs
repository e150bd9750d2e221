/*
 * Enumerations shared across the scripts, each stored as its position counted from zero;
 * ObjectRotate reads RotateType and LoopMode, and WaveMoveScript reads MoveType and RotateType to
 * pick its axis.
 */
namespace GamEnum
{
    public enum ArrowType
    {
        Player,
        Npc
    }

    public enum GamePattern
    {
        Common,
        First,
        PvpClassic,
        PvpRace
    }

    public enum MoveCurveType
    {
        Line,
        Curve
    }

    public enum ScoreType
    {
        HighMark,
        LowGrade
    }

    public enum RotateType
    {
        X,
        Y,
        Z
    }

    public enum LoopMode
    {
        Restart,
        Yoyo
    }

    public enum MoveType
    {
        Loop,
        Yoyo,
        Once
    }
}
