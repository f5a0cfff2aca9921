/*
 * Checks that the menu scene, index 0, unlocks and shows the cursor that scene 1 locks, that
 * NewGame loads scene 1 on the next frame, and that Exit quits and logs it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuFreesTheCursorStartsTheGameAndQuits()
    {
        Scenes.Start(1);
        Engine.Run(0.1f);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        SceneManager.LoadScene(0);
        Engine.Step();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);

        Assert.True(Scenes.Click("NewGame"));
        Engine.Step();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        Scenes.Start(0);
        Assert.True(Scenes.Click("Exit"));
        Assert.True(Engine.Quit);
        Assert.True(Play.Shown("quit"));
    }
}
