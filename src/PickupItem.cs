/*
 * Moves an item between held, placed and loose. PickUp parents it to the hold point at zero
 * offset; Place unparents it onto a point's pose and sets isPlaced; both disable its collider,
 * which only Drop re-enables.
 */
using UnityEngine;

public class PickupItem : MonoBehaviour
{
    public bool isPickedUp;
    public bool isPlaced;
    public bool isTool;

    public void PickUp(Transform holdPoint)
    {
        isPickedUp = true;
        transform.SetParent(holdPoint);
        transform.localPosition = Vector3.zero;
        GetComponent<Collider>().enabled = false;
    }

    public void Place(Transform placePoint)
    {
        isPickedUp = false;
        isPlaced = true;
        transform.SetParent(null);
        transform.position = placePoint.position;
        transform.rotation = placePoint.rotation;
        GetComponent<Collider>().enabled = false;
    }

    public void Drop()
    {
        isPickedUp = false;
        transform.SetParent(null);
        GetComponent<Collider>().enabled = true;
    }
}
