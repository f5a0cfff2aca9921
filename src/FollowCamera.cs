/*
 * Keeps the camera at a fixed offset from the Player-tagged object, set in LateUpdate so it uses
 * the target's position after that frame's Update calls.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    private Transform target;
    private PlayerController playerController;
    [SerializeField] private Vector3 offset;
    private Vector3 velocity;

    private void Awake()
    {
        target = GameObject.FindGameObjectWithTag("Player").transform;
        playerController = target.GetComponent<PlayerController>();
    }

    private void LateUpdate()
    {
        transform.position = target.position + offset;
    }
}
