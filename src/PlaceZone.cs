/*
 * Holds an occupied flag and deactivates its own object on Awake.
 */
using UnityEngine;

public class PlaceZone : MonoBehaviour
{
    public bool isOccupied;

    private void Awake() => gameObject.SetActive(false);
}
