/*
 * Starts dialogue numberDialogue the first time a Player-tagged collider enters this trigger, then
 * ignores later entries.
 */
using UnityEngine;

public class TriggerStartDialogue : MonoBehaviour
{
    [SerializeField] private int numberDialogue;
    [SerializeField] private bool isActivated;

    private void OnTriggerEnter(Collider other)
    {
        if (isActivated) 
            return;

        if (other.CompareTag("Player"))
        {
            Dialogue.instance.StartCurrentDialogue(numberDialogue);
            isActivated = true;
        }

    }
}
