using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    Scenes.LevelParts level;

    void Load(string scene = "1-1")
    {
        Scenes.Register();
        Host.LoadScene(scene);
        level = new Scenes.LevelParts { manager = Manager.MasterGame, player = Object.FindObjectOfType<PlayerManager>(), gui = GuiManager.instance };
    }

    static string Text(string name) { return Object.FindObjectsOfType<Text>().First(t => t.name == name).text; }
    static void Click(string name) { Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke(); Host.Frame(); }

    [Fact]
    public void LevelStartsWithTheCountsAndTheCasqueGivesThePlayerControl()
    {
        bool started = false;
        Load();
        level.manager.OnGameStart += () => started = true;
        Host.Frame();
        Assert.Equal("1-1", GameData.instance.currentLevel.sceneName);
        Assert.False(level.player._states.canPlay);
        Host.Seconds(1.1f);
        Assert.True(started);
        Assert.True(level.player._states.canPlay);
        Assert.Equal("0 / 2", Text("Coins"));
        Assert.Equal("0 / 3", Text("Gems"));
        Assert.True(level.gui.touchControlsContainer.activeSelf);
        Assert.True(level.gui.analogJoy.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
