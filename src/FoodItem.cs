using UnityEngine;

public class FoodItem : MonoBehaviour
{
    [SerializeField] private float minForce = 9f;
    [SerializeField] private float maxForce = 16f;
    [SerializeField] private float minGravityScale = 1f;
    [SerializeField] private float maxGravityScale = 2f;

    private Rigidbody rb;
    private bool hasLanded;

    private void Start()
    {
        CartController.instance.splashAudio.Play();
        rb = GetComponent<Rigidbody>();
        // Launched once along its local up axis at a speed between minForce and maxForce.
        rb.linearVelocity = transform.up * Random.Range(minForce, maxForce);
    }

    private void FixedUpdate()
    {
        // A new scale is drawn every physics step, so the extra pull varies between
        // minGravityScale and maxGravityScale times Physics.gravity.
        float scale = Random.Range(minGravityScale, maxGravityScale);
        Vector3 gravity = Physics.gravity * scale;
        rb.AddForce(gravity, ForceMode.Acceleration);
    }

    private void OnTriggerEnter(Collider other)
    {
        // The food is destroyed on its first tagged contact, so each piece scores at most once.
        // Destroy waits for the end of the frame, so later contacts in the same step are ignored.
        if (hasLanded) return;
        if (other.CompareTag("Mouth"))
        {
            hasLanded = true;
            CartController.instance.FoodInMouth();
            Destroy(gameObject);
        }
        else if (other.CompareTag("Player"))
        {
            hasLanded = true;
            CartController.instance.FoodOnBody();
            Destroy(gameObject);
        }
        else if (other.CompareTag("Ground"))
        {
            hasLanded = true;
            Destroy(gameObject);
        }
    }
}
