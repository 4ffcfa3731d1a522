using UnityEngine;
using Xunit;

// The engine stand-in is one static scene: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void TheFirstSceneRunsFromTheSplashIntoTheDownloadTitle()
    {
        EngineHost.Reset();
        UIManager manager = FirstScene.Load();
        EngineHost.Run(60, 1f / 30f);

        Assert.Equal("ScreenDownloadTitle", manager.m_ActiveScreen.name);
        EngineHost.Reset();
    }
}
