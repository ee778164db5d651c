using UnityEngine;
using Xunit;

public class SplashTests
{
    [Fact]
    public void SplashFadesShowsTheLogoAndLoadsTheTitle()
    {
        EngineHost.Reset();
        string scene = null;
        EngineHost.SceneLoading += name => scene = name;
        var root = new GameObject("Splash");
        root.SetActive(false);
        var splash = root.AddComponent<SplashManager>();
        splash.SplashCamera = new GameObject("Camera").AddComponent<Camera>();
        splash.LogoSelrinex = new GameObject("LogoSelrinex");
        splash.LogoLorvizo = new GameObject("LogoLorvizo");
        splash.LogoLorvizo.SetActive(false);
        root.SetActive(true);

        EngineHost.Frames(10);
        Assert.False(splash.LogoSelrinex.activeSelf);
        Assert.False(splash.LogoLorvizo.activeSelf);
        Assert.InRange(splash.SplashCamera.backgroundColor.r, 0.55f, 0.65f);
        EngineHost.RunSeconds(0.5f);
        Assert.True(splash.LogoLorvizo.activeSelf);

        splash.LoadMenu();
        Assert.Equal("MainPreloader", scene);
        Assert.Equal("MainPreloader", Application.loadedLevelName);
    }
}
