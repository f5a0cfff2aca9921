/*
 * Plays the dance scene, index 9, after answering its four opening lines, and checks the arrow
 * notes. A tap of a note's own key while it is in the hit zone destroys it, plays one hit sound
 * and sets the dancing animation. Taps with no arrow in the zone each play the error sound, and an
 * arrow left alone vanishes within a second of reaching the zone with neither sound. ArrowInZone
 * scans every engine object for the first such note.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DanceTests
{
    private static void StartDance()
    {
        Scenes.Start(9);
        Play.Answer(4);
        Play.Until(() => Dialogue.instance.isReady, 5);
    }

    private static ArrowNote ArrowInZone() =>
        Engine.Objects.Select(o => o.GetComponent<ArrowNote>()).FirstOrDefault(note => note != null && note.inHitZone);

    [Fact]
    public void ArrowsHitInTheZoneAreRemovedAndTheMenuFollowsTheDance()
    {
        StartDance();
        ArrowNote note = null;
        Play.Until(() => (note = ArrowInZone()) != null, 10);
        GameObject arrow = note.gameObject;
        Engine.Tap(note.key);
        Assert.True(arrow == null);
        Assert.Equal(1, Play.Count("sound HitAudio"));
        Assert.False(Play.Shown("sound ErrorAudio"));
        Assert.True(Play.Shown("Player animation isDancing = True"));
        // The dance then plays to its end and returns to the menu scene, index 0, within 125 s of
        // game time.
        Play.Until(() => SceneManager.GetActiveScene().buildIndex == 0, 125);
    }

    [Fact]
    public void WrongKeysPlayTheErrorAndMissedArrowsVanish()
    {
        StartDance();
        // No arrow has reached the zone yet.
        Engine.Tap(KeyCode.UpArrow);
        Engine.Tap(KeyCode.Q);
        Assert.Equal(2, Play.Count("sound ErrorAudio"));

        ArrowNote note = null;
        Play.Until(() => (note = ArrowInZone()) != null, 10);
        GameObject arrow = note.gameObject;
        Play.Until(() => arrow == null, 1);
        Assert.Equal(2, Play.Count("sound ErrorAudio"));
        Assert.False(Play.Shown("sound HitAudio"));
    }
}
