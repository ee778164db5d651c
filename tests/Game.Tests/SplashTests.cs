/*
 * Checks the splash run: after ten frames both logos are hidden and the camera background's red
 * channel is near 0.6, half a second later one logo shows, and LoadMenu loads only MainPreloader.
 */
using UnityEngine;
using Xunit;

public class SplashTests
{
    [Fact]
    public void SplashFadesShowsTheLogoAndLoadsTheTitle()
    {
        var scenes = TestHost.Fresh();
        var splash = Program.BuildSplash();
        EngineHost.Frames(10);
        Assert.False(splash.LogoSelrinex.activeSelf);
        Assert.False(splash.LogoLorvizo.activeSelf);
        Assert.InRange(splash.SplashCamera.backgroundColor.r, 0.55f, 0.65f);
        EngineHost.RunSeconds(0.5f);
        Assert.True(splash.LogoLorvizo.activeSelf);

        splash.LoadMenu();
        Assert.Equal("MainPreloader", Assert.Single(scenes));
        Assert.Equal("MainPreloader", Application.loadedLevelName);
    }
}
