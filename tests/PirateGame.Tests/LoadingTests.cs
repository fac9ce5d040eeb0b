/*
 * Drives the loading screen prefab from scene A to scene B through its static fields. sceneString
 * names the target, activeScreen picks the message and LaunchScreen starts it. Start sets these
 * after A has loaded and runs one frame, during which the screen clears LaunchScreen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoadingTests : GameTest
{
    LoadingAsync screen;

    void Start(int activeScreen)
    {
        Host.RegisterScene("A", () => screen = Object.Instantiate(Prefabs.LoadingScreen()).GetComponent<LoadingAsync>());
        Host.RegisterScene("B", () => new GameObject("B"));
        Host.LoadScene("A");
        LoadingAsync.sceneString = "B";
        LoadingAsync.activeScreen = activeScreen;
        LoadingAsync.LaunchScreen = true;
        Host.Frame();
    }

    /// <summary>
    /// Screens 1 to 3 each show a fixed text, and only screen 2 shows the Casque. The scene is
    /// still A after 55 frames and B by 65, so the load waits about one second.
    /// </summary>
    [Theory]
    [InlineData(1, "Loading")]
    [InlineData(2, "Ready !")]
    [InlineData(3, " ")]
    public void ShowsItsTextWaitsOneSecondThenLoadsTheScene(int activeScreen, string text)
    {
        Start(activeScreen);
        Assert.Equal(text, screen.loadingText.text);
        Assert.Equal(activeScreen == 2, screen.Casque.activeSelf);
        Assert.False(LoadingAsync.LaunchScreen);
        Host.Frames(55);
        Assert.Equal("A", SceneManager.GetActiveScene().name);
        Host.Frames(10);
        Assert.Equal("B", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ScoreScreenPicksTheMessageFromTheLastLevel()
    {
        Host.Build(() => Object.Instantiate(Prefabs.GameData()));
        GameData.instance.tempLevel.starCount = 2;
        Start(4);
        Assert.Equal("Good Job !", screen.loadingText.text);
        Host.Seconds(1.2f);
        Assert.Equal("B", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnyOtherScreenLoadsNothing()
    {
        // Screen 5 leaves LaunchScreen set and the text empty, and no scene change happens even
        // after two seconds.
        Start(5);
        Host.Seconds(2f);
        Assert.Equal("A", SceneManager.GetActiveScene().name);
        Assert.True(LoadingAsync.LaunchScreen);
        Assert.Equal("", screen.loadingText.text);
    }
}
