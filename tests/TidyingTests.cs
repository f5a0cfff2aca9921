using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TidyingTests
{
    // The capybara snores and shows no warning: safe to move.
    private static bool Asleep() => Engine.Find("SleepAudio").GetComponent<AudioSource>().isPlaying && !Engine.Find("WarningIcon").activeSelf;

    // Walks to x, standing still whenever the capybara is about to wake or awake.
    private static void WalkTo(float x)
    {
        Transform player = Engine.Find("Player").transform;
        while (Math.Abs(player.position.x - x) > 0.1f)
        {
            Engine.Release(KeyCode.A);
            Engine.Release(KeyCode.D);
            Play.Until(Asleep);
            Engine.Press(player.position.x < x ? KeyCode.D : KeyCode.A);
            Engine.Step();
        }
        Engine.Release(KeyCode.A);
        Engine.Release(KeyCode.D);
    }

    // Walks to x and presses Space there.
    private static void UseAt(float x)
    {
        WalkTo(x);
        Play.Until(Asleep);
        Engine.Tap(KeyCode.Space);
    }

    private static PlayerPickup StartTidying()
    {
        Scenes.Start(3);
        Play.Answer(3);
        Play.Until(() => Dialogue.instance.isReady, 5);
        return Engine.Find("Player").GetComponent<PlayerPickup>();
    }

    [Fact]
    public void BothTasksDoneInOrderLoadSceneFour()
    {
        PlayerPickup hands = StartTidying();
        TMP_Text quest = Engine.Find("Quest").GetComponent<TMP_Text>();
        Assert.Equal("Поставь книгу на полку.", quest.text);
        // The broom belongs to the next task.
        UseAt(9);
        Assert.Null(hands.heldItem);
        UseAt(2);
        Assert.Equal("Book", hands.heldItem.gameObject.name);
        Assert.True(Engine.Find("Shelf").activeSelf);
        UseAt(6);
        Assert.Null(hands.heldItem);
        Assert.Equal("Подмети пол метлой.", quest.text);

        UseAt(9);
        Assert.True(Engine.Find("Dirt1").activeSelf && Engine.Find("Dirt2").activeSelf);
        UseAt(4);
        Engine.Run(5.1f);
        Assert.False(Engine.Find("Dirt1").activeSelf);
        // Not back while a spot is still dirty.
        UseAt(9);
        Assert.Equal("Broom", hands.heldItem.gameObject.name);
        Assert.False(Engine.Find("BroomPlace").activeSelf);
        UseAt(12);
        // Sweeping holds the player still, and Space again starts no second sweep. The capybara
        // snored at the tap, and wakes 4 s after its warning.
        Engine.Press(KeyCode.A);
        Engine.Run(1);
        Engine.Release(KeyCode.A);
        Assert.Equal(12f, Engine.Find("Player").transform.position.x, 0.1f);
        Engine.Tap(KeyCode.Space);
        Engine.Run(4.1f);
        Assert.Equal("Верни метлу на место.", quest.text);
        Assert.Equal(2, Play.Count("sound CleaningAudio"));
        Assert.True(Engine.Find("BroomPlace").activeSelf);
        UseAt(9);
        Assert.Null(hands.heldItem);
        Play.Until(() => SceneManager.GetActiveScene().buildIndex == 4, 5);
    }

    [Fact]
    public void TheCapybaraWakesPatrolsAndCatchesAPlayerWhoMoves()
    {
        PlayerPickup hands = StartTidying();
        CapybaraSleep capybara = CapybaraSleep.instance;
        Transform body = capybara.transform;
        Play.Until(() => !capybara.isSleeping, 25);
        Assert.True(Play.Shown("WarningIcon shown"));
        float left = body.position.x, right = body.position.x;
        Play.Until(() =>
        {
            left = Math.Min(left, body.position.x);
            right = Math.Max(right, body.position.x);
            return capybara.isSleeping;
        }, 30);
        Assert.Equal(-14f, left, 0.1f);
        Assert.Equal(-3f, right, 0.1f);
        Assert.Equal(-10f, body.position.x, 0.1f);

        // Awake again: Space takes nothing, and the key held gets the player caught.
        WalkTo(2);
        Play.Until(() => !capybara.isSleeping, 30);
        Engine.Tap(KeyCode.Space);
        Assert.Null(hands.heldItem);
        // It runs straight at the player at its catch speed: the patrol no longer pulls it away.
        Transform player = Engine.Find("Player").transform;
        Play.Until(() => Math.Abs(body.position.x - player.position.x) <= 0.5f, 2.1f);
        Play.Until(() => Play.Count("scene 3 loaded") == 2, 10);
    }
}
