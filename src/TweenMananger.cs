/*
 * Static list of TweenStateBasic components whose tweens StopTween pauses all together; RemoveAll
 * and InstanceThis both leave the list empty.
 */
using System.Collections.Generic;
using DG.Tweening;

public static class TweenMananger
{
    private static List<TweenStateBasic> tweenStates = new List<TweenStateBasic>();

    public static void AddTwensEvent(TweenStateBasic t)
    {
        tweenStates.Add(t);
    }

    public static void StopTween()
    {
        foreach (TweenStateBasic state in tweenStates)
        {
            // Unity's null check also skips components that were destroyed while still in the
            // list.
            if (state != null)
            {
                foreach (Tween tween in state.tweens)
                {
                    tween.Pause();
                }
            }
        }
    }

    public static void RemoveAll()
    {
        tweenStates.Clear();
    }

    public static void InstanceThis()
    {
        tweenStates = new List<TweenStateBasic>();
    }
}
