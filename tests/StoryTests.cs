/*
 * Plays the two story scenes through their dialogue. Scene 2 is a talk answered line by line that
 * ends by loading scene 3. Scene 1 holds the player still until its first two lines are answered.
 * It then lets the player walk with the camera following, and starts the boy's sequence at a
 * trigger only on the first crossing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryTests
{
    [Fact]
    public void EachLineWaitsForItsAnswerAndTheSequenceLoadsTheNextScene()
    {
        Scenes.Start(2);
        GameObject panel = Engine.Find("DialoguePanel");
        Play.Until(() => panel.activeSelf);
        Assert.True(Play.Shown("Bubble: Вот ты где... готова?"));
        // Too early: the bubble is still opening.
        Engine.Tap(KeyCode.Space);
        Engine.Run(2);
        Assert.True(panel.activeSelf);
        Assert.Equal(1, Play.Lines());

        // A left click answers as well once the bubble has finished opening, and the next line
        // appears within 0.7 s.
        Engine.Tap(KeyCode.Mouse0);
        Engine.Run(0.7f);
        Assert.True(Play.Shown("Bubble: Да... наверное... Что я должна сделать?"));
        Play.Answer(10);
        // Ten more answers make eleven bubbles in all, the last logged being the closing line.
        Assert.EndsWith("Bubble: Тогда, удачи!", Engine.Log.FindLast(line => line.Contains("Bubble:")));
        Assert.Equal(11, Play.Lines());
        Play.Until(() => SceneManager.GetActiveScene().buildIndex == 3, 5);
    }

    [Fact]
    public void PlayerWalksOnlyAfterTheLinesAndMeetsTheBoyOnce()
    {
        Scenes.Start(1);
        Transform player = Engine.Find("Player").transform;
        Transform camera = Engine.Find("Main Camera").transform;
        Engine.Press(KeyCode.A);
        Engine.Run(2.5f);
        Assert.Equal(0f, player.position.x);
        Engine.Release(KeyCode.A);
        Play.Answer(2);

        Vector3 offset = camera.position - player.position;
        Engine.Press(KeyCode.A);
        Engine.Run(1);
        Engine.Release(KeyCode.A);
        Assert.True(player.position.x < -2.5f);
        float x = player.position.x;
        Engine.Press(KeyCode.D);
        Engine.Run(0.5f);
        Engine.Release(KeyCode.D);
        Assert.True(player.position.x > x);
        Assert.True((player.rotation * Vector3.right).x > 0.99f);
        Assert.Equal(offset.ToString(), (camera.position - player.position).ToString());

        // Walking left into the trigger by the boy starts sequence 1, and crossing it again doesn't.
        Engine.Press(KeyCode.A);
        Play.Until(() => Play.Shown("Bubble: А?"), 10);
        Engine.Release(KeyCode.A);
        Play.Answer(6);
        // After the sequence, walking right for 2 s and back left for 2 s crosses the trigger
        // again. The final 5 s leave time for a second sequence to show its first line if it were
        // going to start.
        Engine.Run(3);
        Engine.Press(KeyCode.D);
        Engine.Run(2);
        Engine.Release(KeyCode.D);
        Engine.Press(KeyCode.A);
        Engine.Run(2);
        Engine.Release(KeyCode.A);
        Engine.Run(5);
        Assert.Equal(1, Play.Count("Bubble: А?"));
    }
}
