using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void LaunchSetsFrameRateAndLoadsCustomVars()
    {
        Boot();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.NotNull(CustomVars.Instance);
    }
}
