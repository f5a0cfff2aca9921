/*
 * Starts hidden; Clean marks the zone done, hides it and reports it to TaskManager.
 */
using UnityEngine;

public class CleanZone : MonoBehaviour
{
    public bool isCleaned;

    private void Awake() => gameObject.SetActive(false);

    public void Clean()
    {
        isCleaned = true;
        gameObject.SetActive(false);
        TaskManager.instance.OnCleanZoneCleaned();
    }
}
