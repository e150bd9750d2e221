using UnityEngine;
using Xunit;

public class StartTests : HostTest
{
    [Fact]
    public void PlayerArrowFiredAtDollLandsAndScoresItsGrade()
    {
        UIStatusView status = Scene.Managers();
        GameObject ring = Scene.Target("8", "Doll", new Vector3(0, 0, 50));
        Arrow arrow = Scene.Arrow(null);
        Host.Frame();
        arrow.Fire22(ring.transform.position);
        Host.Run(1);
        Assert.False(arrow._isFiring);
        Assert.Equal(8, GameManager.Instance.ThisNowScore);
        Assert.Equal(4, status.ArrowCount);
    }
}
