/*
 * A falling note moves down at a random whole-number speed, records while it overlaps a
 * HitZone-tagged trigger, and destroys itself when it leaves that trigger.
 */
using UnityEngine;

public class ArrowNote : MonoBehaviour
{
    [HideInInspector] public KeyCode key;
    [HideInInspector] public bool inHitZone = false;

    [SerializeField] private int minSpeed = 3;
    [SerializeField] private int maxSpeed = 7;
    private float speed;
    private void Start()
    {
        // Integer Random.Range excludes its upper bound, so the +1 gives speeds 3 to 7 inclusive
        // with the defaults.
        speed = Random.Range(minSpeed, maxSpeed+1);
    }

    private void Update()
    {
        transform.position += Vector3.down * speed * Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("HitZone"))
            inHitZone = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("HitZone"))
        {
            inHitZone = false;
            Destroy(gameObject); //нота вылетела за зону не нажав нужную клавишу
        }
    }
}
