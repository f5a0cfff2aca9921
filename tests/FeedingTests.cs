using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FeedingTests
{
    private static CartController StartFeeding()
    {
        Scenes.Start(6);
        Play.Answer(6);
        Play.Until(() => Dialogue.instance.isReady, 5);
        return CartController.instance;
    }

    // Moves the cart to bring the target under the oldest food in the air; returns how far off it is.
    private static float Aim(Transform target)
    {
        GameObject food = Engine.Find("Berry(Clone)");
        Engine.Release(KeyCode.A);
        Engine.Release(KeyCode.D);
        if (food == null) return float.MaxValue;
        float offset = food.transform.position.x - target.position.x;
        if (Math.Abs(offset) > 0.05f) Engine.Press(offset > 0 ? KeyCode.D : KeyCode.A);
        return offset;
    }

    [Fact]
    public void FoodInTheMouthFeedsTheCapybaraTillSceneSeven()
    {
        CartController cart = StartFeeding();
        Transform mouth = Engine.Find("Mouth").transform;
        Play.Until(() =>
        {
            Aim(mouth);
            return cart.IsChewing();
        }, 30);
        Assert.True(Play.Shown("sound HitAudio"));
        Assert.Equal(0, cart.currentSatiety);
        Play.Until(() => !cart.IsChewing(), 3.1f);
        Assert.Equal(1, cart.currentSatiety);
        Play.Until(() =>
        {
            Aim(mouth);
            return SceneManager.GetActiveScene().buildIndex == 7;
        }, 120);
        Assert.True(cart.currentSatiety >= cart.needSatiety);
    }

    [Fact]
    public void BodyHitsAndFoodWhileChewingAngerItAndTheCartKeepsInBounds()
    {
        CartController cart = StartFeeding();
        Transform body = Engine.Find("Capybara").transform, mouth = Engine.Find("Mouth").transform;
        Play.Until(() =>
        {
            Aim(body);
            return Play.Shown("sound AngryAudio");
        }, 30);
        Assert.True(Play.Shown("Capybara animation isAngry"));
        Assert.False(Play.Shown("sound HitAudio"));

        // Food that lands in the mouth while it still chews counts as on the body. A feeding won
        // before that is played again.
        for (int frames = 0; ; frames++)
        {
            Assert.True(frames < 9000, "timed out");
            if (SceneManager.GetActiveScene().buildIndex == 7)
            {
                cart = StartFeeding();
                mouth = Engine.Find("Mouth").transform;
            }
            GameObject food = Engine.Find("Berry(Clone)");
            // Falling right above the mouth, it can only land there.
            bool aimed = Math.Abs(Aim(mouth)) < 0.15f && food.transform.position.y > mouth.position.y, chewing = cart.IsChewing();
            int satiety = cart.currentSatiety, hits = Play.Count("sound HitAudio"), angry = Play.Count("sound AngryAudio");
            Engine.Step();
            // Gone, and not with the scene.
            bool landedInMouth = !(food is null) && food == null && aimed && cart != null;
            if (!landedInMouth || !chewing || !cart.IsChewing()) continue;
            Assert.Equal(angry + 1, Play.Count("sound AngryAudio"));
            Assert.Equal(hits, Play.Count("sound HitAudio"));
            Assert.Equal(satiety, cart.currentSatiety);
            break;
        }

        // Afresh, before enough catches end the scene: the cart keeps within its bounds.
        cart = StartFeeding();
        Engine.Press(KeyCode.A);
        Engine.Run(4);
        Assert.Equal(-8f, cart.transform.position.x);
        Engine.Release(KeyCode.A);
        Engine.Press(KeyCode.D);
        Engine.Run(4);
        Assert.Equal(8f, cart.transform.position.x);
    }
}
