/*
 * Moves a CharacterController sideways from the Horizontal axis with gravity, and turns the
 * character with a 0.3-second rotation when the input points the other way. Dialogue start and end
 * events switch controllerEnabled, and while it is false Update does nothing at all.
 */
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    CharacterController controller;
    Animator anim;
    Actor actor;

    /// <summary>
    /// Toggled only by the dialogue event handlers, so movement and flipping resume when the
    /// dialogue ends.
    /// </summary>
    bool controllerEnabled = true;

    float xInput;

    [Header("Move info")]
    [SerializeField] float moveSpeed = 3;

    [Header("Jump info")]
    private float velocityY;

    [Header("Flip info")]
    public bool facingRight = false;

    private void OnEnable()
    {
        Dialogue.onStartDialogue += ControllerFalse;
        Dialogue.onEndDialogue += ControllerTrue;
    }

    private void OnDisable()
    {
        Dialogue.onStartDialogue -= ControllerFalse;
        Dialogue.onEndDialogue -= ControllerTrue;
    }

    private void Awake()
    {
        controller = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
        actor = GetComponent<Actor>();

    }

    private void Update()
    {

        if (!controllerEnabled)
            return;

        Movement();

        // Zero input keeps the current facing; only input opposite to it starts a flip.
        if ((facingRight && xInput < 0) || (!facingRight && xInput > 0))
        {
            Flip();
        }

    }

    private void ControllerTrue()
    {
        controllerEnabled = true;
    }

    private void ControllerFalse()
    {
        controllerEnabled = false;
        // Cleared here because Update stops calling Movement, which would otherwise leave the walk
        // animation on.
        anim.SetBool("isWalking", false);
    }


    private void Movement()
    {
        xInput = Input.GetAxisRaw("Horizontal");

        anim.SetBool("isWalking", xInput != 0);

        // A small fixed downward speed keeps the controller pressed to the ground; in the air
        // gravity accumulates, about -9.81 per second each second.
        if (controller.isGrounded)
            velocityY = -0.2f;
        else
            velocityY += Physics.gravity.y * Time.deltaTime;

        Vector3 moveSpeedAndDirection = new Vector3(xInput * moveSpeed, velocityY, 0);
        controller.Move(moveSpeedAndDirection * Time.deltaTime);
    }

    public void Flip()
    {
        facingRight = !facingRight;

        // Cancels a half-finished turn so two routines never drive the rotation; the new turn
        // starts from its fixed start angle, so reversing mid-turn snaps.
        StopAllCoroutines();
        StartCoroutine(FlipRoutine());
    }

    private IEnumerator FlipRoutine()
    {
        // Facing right means yaw 0, facing left yaw 180.
        float startAngle = facingRight ? 180 : 0;
        float endAngle = facingRight ? 0 : 180;

        float duration = 0.3f;
        float t = 0f;
        while (t < 1f)
        {
            // At 60 fps t grows by about 0.056 per frame, so the turn takes about 18 frames.
            t += Time.deltaTime / duration;
            float angle = Mathf.Lerp(startAngle, endAngle, t);

            transform.rotation = Quaternion.Euler(0, angle, 0);

            yield return null;
        }

        transform.rotation = Quaternion.Euler(0, endAngle, 0);
    }




}
