/*
 * Drives the pose mini-game scene, where each pose asks for its keys in order, each held 1.1 s
 * before the next. The first pose completes as soon as its second key goes down, and the second
 * after three keys, after which the game reports every pose done. Restarts counts the reset lines
 * the scene logs. A key outside the pose, or letting go of a held key before the pose is done,
 * adds one reset. Letting go after the win adds none.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PoseTests
{
    private static int Restarts() => Engine.Log.Count(line => line.Contains("Сброс!"));

    [Fact]
    public void HoldingEachPosesKeysInOrderWinsTheGame()
    {
        Scenes.Start(Scenes.Pose);
        Engine.Step();
        Assert.True(Play.Shown("Новая поза: Звезда"));
        Engine.Press(KeyCode.A);
        Engine.Run(1.1f);
        Assert.True(Play.Shown("Верно! Зажата: A") && Play.Shown("Зажми: D"));
        Engine.Press(KeyCode.D);
        Engine.Step();
        Assert.True(Play.Shown("Поза выполнена: Звезда"));
        Assert.True(Play.Shown("Новая поза: Мостик"));
        Engine.Release(KeyCode.A);
        Engine.Release(KeyCode.D);

        foreach (KeyCode key in new[] { KeyCode.W, KeyCode.S, KeyCode.Space })
        {
            Engine.Press(key);
            Engine.Run(1.1f);
        }
        Assert.True(Play.Shown("Поза выполнена: Мостик"));
        Assert.True(Play.Shown("Все позы выполнены! Мини-игра пройдена!"));
        Engine.Release(KeyCode.W);
        Engine.Run(0.5f);
        Assert.Equal(0, Restarts());
    }

    [Fact]
    public void AWrongKeyOrALetGoKeyRestartsThePose()
    {
        Scenes.Start(Scenes.Pose);
        Engine.Step();
        Engine.Press(KeyCode.A);
        Engine.Run(1.1f);
        Engine.Press(KeyCode.S);
        Engine.Step();
        Assert.Equal(1, Restarts());

        Engine.Release(KeyCode.S);
        Engine.Release(KeyCode.A);
        Engine.Step();
        Engine.Press(KeyCode.A);
        Engine.Run(0.5f);
        Engine.Release(KeyCode.A);
        Engine.Step();
        Assert.Equal(2, Restarts());
        Assert.False(Play.Shown("Поза выполнена: Звезда"));
    }
}
