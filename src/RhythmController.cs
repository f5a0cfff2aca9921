/*
 * Runs a timed rhythm mini-game once Dialogue.instance reports isReady. It starts the dance
 * animations, spawns arrow notes at random gaps and X positions, and matches key presses to notes
 * whose inHitZone flag is set. Spawning stops after danceDuration seconds. Once spawning is off
 * and no tracked arrows remain, MiniGameComplete marks it finished and calls GoToNextScene(0).
 */
using System.Collections.Generic;
using UnityEngine;

public class RhythmController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if several controllers exist the last one to wake is kept.
    /// </summary>
    public static RhythmController instance;


    [System.Serializable]
    public class Arrow
    {
        public KeyCode key;
        public GameObject prefab;
    }

    [Header("Arrows")]
    [SerializeField] private List<Arrow> arrows;
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private float spawnInterval = 4f;
    [SerializeField] private float spawnXMin = -3f;
    [SerializeField] private float spawnXMax = 3f;

    [Header("Timer")]
    [SerializeField] private float danceDuration = 120f;
    private float timer;
    /// <summary>
    /// Once true, Update returns at once, so nothing more spawns or is checked.
    /// </summary>
    private bool finished;

    private float spawnTimer;
    /// <summary>
    /// The current random gap; spawnTimer returning to zero after each spawn causes a new draw.
    /// </summary>
    private float spawnWait;
    private bool spawning = true;

    private bool isDancing;

    private List<GameObject> activeArrows = new List<GameObject>();

    [Header("Audio")]
    [SerializeField] private AudioSource errorAudio;
    [SerializeField] private AudioSource hitAudio;

    [Header("Animations")]
    public Animator capybaraAnim;
    public Animator boyAnim;
    public Animator playerAnim;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if(finished)
            return;

        if (!Dialogue.instance.isReady)
            return;

        // The animator flags are set only once, on the first ready frame.
        if(!isDancing)
        {
            isDancing = true;
            capybaraAnim.SetBool("isDancing", true);
            boyAnim.SetBool("isDancing", true);
            playerAnim.SetBool("isDancing", true);
        }

        if (spawning)
        {
            timer += Time.deltaTime;

            // With danceDuration 120, spawning stops after 120 seconds of ready frames; arrows
            // already spawned can still be hit.
            if(timer >= danceDuration)
            {
                spawning = false;
                Dialogue.instance.GoToNextScene(0);
            }
        }

        if (spawning)
        {
            // The gap is drawn once, as each wait begins; the int overload is not used here because
            // spawnInterval is a float, giving values from 1 to 4.
            if (spawnTimer == 0f) spawnWait = Random.Range(1, spawnInterval);
            spawnTimer += Time.deltaTime;
            if (spawnTimer >= spawnWait)
            {
                spawnTimer = 0f;
                SpawnArrow();
            }
        }

        CheckInput();

        if(!spawning && activeArrows.Count == 0)
        {
            Debug.Log("End");
            MiniGameComplete();
        }
    }

    private void SpawnArrow()
    {
        // The int overload excludes its upper bound, so arrows.Count itself is never chosen.
        Arrow arrow = arrows[Random.Range(0, arrows.Count)];

        float randomX = Random.Range(spawnXMin, spawnXMax);
        // Only X is random; Y and Z come from spawnPoint.
        Vector3 topSpawn = new Vector3(randomX, spawnPoint.position.y, spawnPoint.position.z);

        GameObject spawned = Instantiate(arrow.prefab, topSpawn, arrow.prefab.transform.rotation);

        ArrowNote note = spawned.GetComponent<ArrowNote>();
        // Matching uses the KeyCode from the Arrow entry, not anything on the prefab.
        note.key = arrow.key;

        activeArrows.Add(spawned);
    }

    private void CheckInput()
    {
        if (!Input.anyKeyDown) 
            return;

        KeyCode pressed = KeyCode.None;

        // Arrow keys map to the WASD codes, so only entries keyed W, A, S, D or Space can be hit;
        // when several go down in one frame, earlier branches win.
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
            pressed = KeyCode.W;
        else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
            pressed = KeyCode.A;
        else if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
            pressed = KeyCode.S;
        else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
            pressed = KeyCode.D;
        else if (Input.GetKeyDown(KeyCode.Space))
            pressed = KeyCode.Space;
        else
        {
            errorAudio.Play();
            return;
        }

        GameObject hitArrow = null;

        // Searches in spawn order, so the oldest matching note in its hit zone is taken.
        foreach (GameObject obj in activeArrows)
        {
            if (obj == null) continue;

            ArrowNote note = obj.GetComponent<ArrowNote>();
            if (note.key == pressed && note.inHitZone)
            {
                hitArrow = obj;
                break;
            }
        }

        if (hitArrow != null)
        {
            hitAudio.Play();
            // Removing from the list lets Count reach zero for the end check in Update.
            activeArrows.Remove(hitArrow);
            Destroy(hitArrow);
        }
        else
        {
            errorAudio.Play();
        }
    }

    private void MiniGameComplete()
    {
        finished = true;
        Dialogue.instance.GoToNextScene(0);
    }
}
