/*
 * Runs the example program and expects the player's arrow to have landed, scoring 8 and leaving 4
 * arrows.
 */
using UnityEngine;
using Xunit;

public class StartTests : HostTest
{
    [Fact]
    public void ExamplesPlayerArrowFiredAtDollLandsAndScoresItsGrade()
    {
        Program.Main();
        Assert.False(Object.FindObjectOfType<Arrow>()._isFiring);
        Assert.Equal(8, GameManager.Instance.ThisNowScore);
        Assert.Equal(4, Object.FindObjectOfType<UIStatusView>().ArrowCount);
    }
}
