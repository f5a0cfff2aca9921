/*
 * While the capybara is awake, any held key or mouse button makes it catch the player; while it
 * sleeps, input goes unnoticed.
 */
using UnityEngine;

public class PlayerSleepDetector : MonoBehaviour
{
    private Vector3 lastMousePosition;

    private void Update()
    {
        if (CapybaraSleep.instance.isSleeping)
        {
            lastMousePosition = Input.mousePosition;
            return;
        }

        if (Input.anyKey)
        {
            CapybaraSleep.instance.CatchPlayer();
        }

        lastMousePosition = Input.mousePosition;
    }
}
