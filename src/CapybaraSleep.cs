/*
 * Runs a sleeping creature's cycle: it sleeps on its bed for a random time, shows a warning icon
 * for the last warningTime seconds, wakes with sounds, walks left, right and back to bed, then
 * sleeps again. The cycle starts only once Dialogue.instance.isReady is true. CatchPlayer replaces
 * the cycle with a chase to the player, ending with Dialogue loading scene 3. Each move turns the
 * model with a short rotation run alongside the walk.
 */
using System.Collections;
using UnityEngine;

public class CapybaraSleep : MonoBehaviour
{
    public static CapybaraSleep instance;

    private Animator anim;
    [Header("Sleep")]
    [SerializeField] private float minSleepTime = 10f;
    [SerializeField] private float maxSleepTime = 20f;
    [SerializeField] private float patrolSpeed = 2f;
    [SerializeField] private float catchSpeed = 6f;
    [SerializeField] private float warningTime = 2f;

    [Header("Patrol")]
    [SerializeField] private Transform pointLeft;
    [SerializeField] private Transform pointRight;
    [SerializeField] private Transform bedPoint;
    private bool targetToRight;
    private Coroutine flipCoroutine;

    [Header("State")]
    public bool isSleeping = true;

    [Header("Warning")]
    [SerializeField] private GameObject warningIcon;

    [Header("Audio")]
    [SerializeField] private AudioSource sleepAudio;
    [SerializeField] private AudioSource alertAudio;
    [SerializeField] private AudioSource useAudio;
    [SerializeField] private AudioSource angryAudio;

    private Transform player;
    private bool catching;

    private void Awake()
    {
        instance = this;
        anim = GetComponent<Animator>();
        transform.position = bedPoint.position;
    }

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        StartCoroutine(SleepRoutine());
    }

    private IEnumerator SleepRoutine()
    {
        anim.SetBool("isSleeping", true);
        sleepAudio.Play();
        yield return new WaitForSeconds(0.5f);
        // The wait is checked only once; the loop below keeps cycling even if isReady later turns
        // false.
        yield return new WaitUntil(() => Dialogue.instance.isReady);
        while (true)
        {
            transform.position = bedPoint.position;
            isSleeping = true;
            anim.SetBool("isSleeping", true);
            sleepAudio.Play();
            warningIcon.SetActive(false);
            // Example: min 10, max 20, warning 2 and a roll of 14 give 12 s with no icon, then 2 s
            // with it shown.
            float sleepDuration = Random.Range(minSleepTime, maxSleepTime);
            yield return new WaitForSeconds(sleepDuration - warningTime);
            warningIcon.SetActive(true);
            yield return new WaitForSeconds(warningTime);
            warningIcon.SetActive(false);
            sleepAudio.Stop();
            alertAudio.Play();
            yield return new WaitForSeconds(1f);
            useAudio.Play();
            anim.SetBool("isSleeping", false);
            angryAudio.Play();
            yield return new WaitForSeconds(1f);
            // isSleeping stays true through the 2 s of alert and anger sounds, and stays false
            // through the walk back until the loop top sets it.
            isSleeping = false;
            yield return StartCoroutine(PatrolRoutine());
        }
    }

    private IEnumerator PatrolRoutine()
    {
        yield return StartCoroutine(MoveTo(pointLeft.position, patrolSpeed));
        yield return new WaitForSeconds(Random.Range(1f, 3f));
        yield return StartCoroutine(MoveTo(pointRight.position, patrolSpeed));
        yield return new WaitForSeconds(Random.Range(1f, 3f));
        yield return StartCoroutine(MoveTo(bedPoint.position, patrolSpeed));
    }

    private IEnumerator MoveTo(Vector3 target, float speed)
    {
        targetToRight = target.x > transform.position.x;
        Flip();
        // Only x changes: y and z are copied from the current position, so the walk is horizontal.
        target.y = transform.position.y;
        target.z = transform.position.z;
        anim.SetBool("isWalking", true);
        // Stops within 0.1 units without snapping; at speed 2 and 0.02 s frames each step covers
        // 0.04 units.
        while (Vector3.Distance(transform.position, target) > 0.1f)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            yield return null;
        }
        anim.SetBool("isWalking", false);
    }

    public void CatchPlayer()
    {
        // catching is never cleared, so later calls do nothing for the life of this object.
        if (catching) return;
        catching = true;
        // Ends the sleep and patrol routines, so only the chase moves it.
        StopAllCoroutines();
        StartCoroutine(CatchRoutine());
    }

    private IEnumerator CatchRoutine()
    {
        targetToRight = player.position.x > transform.position.x;
        Flip();
        angryAudio.Play();
        // The player's position is read once here; the chase heads to that spot even if the player
        // moves, and keeps the player's z.
        Vector3 playerPosition = player.position;
        playerPosition.y = transform.position.y;
        while (Vector3.Distance(transform.position, playerPosition) > 0.5f)
        {
            transform.position = Vector3.MoveTowards(transform.position, playerPosition, catchSpeed * Time.deltaTime);
            yield return null;
        }
        GameOver();
    }

    private void GameOver()
    {
        anim.SetBool("isWalking", false);
        // Stops the catch routine and any flip, then hands the scene change to Dialogue's own
        // coroutines.
        StopAllCoroutines();
        Dialogue.instance.GoToNextScene(3);
    }

    private void Flip()
    {
        if (flipCoroutine != null) StopCoroutine(flipCoroutine);
        flipCoroutine = StartCoroutine(FlipRoutine());
    }

    private IEnumerator FlipRoutine()
    {
        float startAngle = targetToRight ? 180 : 0;
        float endAngle = targetToRight ? 0 : 180;
        float duration = 0.3f;
        float t = 0f;
        while (t < 1f)
        {
            // At 60 fps t grows about 0.056 per frame, about 18 frames per turn; t can pass 1,
            // hence the exact set after the loop.
            t += Time.deltaTime / duration;
            float angle = Mathf.Lerp(startAngle, endAngle, t);
            transform.rotation = Quaternion.Euler(0, angle, 0);
            yield return null;
        }
        transform.rotation = Quaternion.Euler(0, endAngle, 0);
    }
}
