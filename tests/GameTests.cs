/*
 * Loads the Level scene with the sitelock redirect switched on, steps one frame and checks that
 * each subsystem came up and that the game stopped Sitelocked before any level was set.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void StartBringsUpEverySubsystemAndEndsSitelocked()
    {
        if (Isolated.Run(this)) return;

        GameScript gameScript = Scene.Load(GameStateData.Scenes.Level);
        gameScript.branding.sitelockData.redirect = true;
        gameScript.branding.sitelockData.redirectURL = "http://play.example/\"a\\b";
        Engine.Step();

        Assert.True(Game.platform.autoDetect);
        Assert.Equal(GamePlatformData.SupportedPlatforms.Standalone, Game.platform.currentPlatform);
        Assert.False(Game.platform.isMobile);
        Assert.True(ThirdPartyApi.api is ZennodorApi);
        Assert.NotNull(User.userData);
        Assert.NotNull(Campaign.dataList);
        Assert.Equal(GameStateData.States.Sitelocked, gameScript.state.currentState);
        // The quote and backslash in the URL come through escaped, so the evaluated script keeps
        // the URL as one string.
        Assert.Equal("Eval: window.top.location.href = \"http://play.example/\\\"a\\\\b\"", Application.externalCalls.Last());
        Assert.Null(Level.currentLevel);
    }
}
