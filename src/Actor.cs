/*
 * Drives a scripted character with coroutines: it slides the character along x toward a target or
 * endlessly in one direction, turns it around the y axis, and plays its audio. Movement and
 * turning each keep one coroutine handle, so a new call stops the previous one of the same kind,
 * while a move and a turn can run together.
 */
using System.Collections;
using UnityEngine;

public class Actor : MonoBehaviour
{
    private PlayerController controller;

    public Transform dialoguePos; //position of inital dialogue
    [HideInInspector] public Animator anim;
    public AudioSource sound;

    [Header("Coroutines")]
    private Coroutine moveToCoroutine;
    private Coroutine flipCoroutine;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        controller = GetComponent<PlayerController>();
    }

    public void MoveTo(Vector3 target, float speed)
    {
        if (moveToCoroutine != null)
        {
            StopCoroutine(moveToCoroutine);
        }

        moveToCoroutine = StartCoroutine(MoveToRoutine(target, speed));
    }

    private IEnumerator MoveToRoutine(Vector3 target, float speed)
    {
        target.y = transform.position.y;
        target.z = transform.position.z; // Secure y and z axis during movement

        anim.SetBool("isWalking", true);

        while (Vector3.Distance(transform.position, target) > 0.1f)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

            yield return null;
        }

        anim.SetBool("isWalking", false);
    }

    public void MoveToRight(Vector3 direction, float speed)
    {
        if (moveToCoroutine != null)
        {
            StopCoroutine(moveToCoroutine);
        }

        moveToCoroutine = StartCoroutine(MoveToRightRoutine(direction, speed));
    }

    private IEnumerator MoveToRightRoutine(Vector3 direction, float speed)
    {
        anim.SetBool("isWalking", true);

        // Never ends and never clears isWalking; it runs until another move call replaces it.
        while (true)
        {
            transform.position += direction * speed * Time.deltaTime;

            yield return null;
        }
    }

    public void Flip(bool lookToRight)
    {
        if(flipCoroutine != null)
        {
            StopCoroutine(flipCoroutine);
        }

        flipCoroutine = StartCoroutine(FlipRoutine(lookToRight));
    }

    private IEnumerator FlipRoutine(bool lookToRight)
    {
        // Passing true turns from 180 to 0 degrees, so facing right means a rotation of 0.
        float startAngle = lookToRight ? 180 : 0;
        float endAngle = lookToRight ? 0 : 180;

        float duration = 0.3f;
        float t = 0f;

        while(t < 1f)
        {
            // At 60 fps, t grows by about 0.056 per frame, so the turn takes about 18 frames.
            t += Time.deltaTime / duration;

            float angle = Mathf.Lerp(startAngle, endAngle, t);

            transform.rotation = Quaternion.Euler(0f, angle, 0f);
            yield return null;
        }

        transform.rotation = Quaternion.Euler(0f, endAngle, 0f);
    }

    public void PlaySound()
    {
        // The sound field must be set in the Inspector, since Awake does not fetch it.
        sound.Play();
    }
}
