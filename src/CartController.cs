/*
 * Moves the cart sideways within bounds once the dialogue is ready, and tracks the capybara's
 * anger and satiety as food arrives. Food in the mouth starts a three-second chew worth one
 * satiety, while food during a chew or on the body adds anger. Reaching needSatiety leads to the
 * next scene.
 */
using UnityEngine;

public class CartController : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float leftBound = -8f;
    [SerializeField] private float rightBound = 8f;

    [Header("Capybara")]
    [SerializeField] private float angerMax = 100f;
    [SerializeField] private float angerPerHit = 20f;
    public int needSatiety = 20;

    [SerializeField] Animator anim;
    [SerializeField] Animator chewingAnim;

    private float angerCurrent;
    public int currentSatiety;
    private bool isChewing;

    [Header("Audio")]
    public AudioSource splashAudio;
    public AudioSource angryAudio;
    public AudioSource chewingAudio;
    public AudioSource hitAudio;
    public static CartController instance;

    private void Awake() => instance = this;

    private void Update()
    {
        // Until the dialogue is ready, input is ignored and the walk animation keeps its last
        // state.
        if(Dialogue.instance.isReady == false) return;

        float h = Input.GetAxisRaw("Horizontal");

        Vector3 pos = transform.position;
        pos.x += h * moveSpeed * Time.deltaTime;
        pos.x = Mathf.Clamp(pos.x, leftBound, rightBound);
        transform.position = pos;

        anim.SetBool("isWalking", h != 0);
    }

    // Еда попала в рот — капибара жует
    public void FoodInMouth()
    {
        // если капибара ест - то она отменяет и поедает запас
        if (isChewing)
        {
            FoodOnBody();
            return;
        }
        hitAudio.Play();
        chewingAudio.Play();
        StartCoroutine(ChewRoutine());
    }

    // Еда попала в тело — капибара злится
    public void FoodOnBody()
    {
        if (angryAudio.isPlaying) angryAudio.Stop();
        angryAudio.Play();
        // With the defaults, each body hit adds 20, so the fifth hit reaches angerMax 100 and
        // calls GameOver.
        angerCurrent += angerPerHit;
        anim.SetTrigger("isAngry");
        if (angerCurrent >= angerMax)
        {
            GameOver();
        }
    }

    private System.Collections.IEnumerator ChewRoutine()
    {
        // This is set before the wait, so FoodInMouth treats any food arriving in these three
        // seconds as a body hit.
        isChewing = true;
        chewingAnim.SetBool("isChewing", true);
        yield return new WaitForSeconds(3f);
        chewingAnim.SetBool("isChewing", false);
        currentSatiety++;
        // This is cleared before the win check, so food landing in the extra second can start
        // another chew.
        isChewing = false;
        if (currentSatiety >= needSatiety)
        {
            yield return new WaitForSeconds(1f);
            Win();
        }
    }

    public bool IsChewing() => isChewing;

    //ничего не делаем, динамически запускаем следующую сцену
    private void GameOver() { }
    private void Win()
    {
        Dialogue.instance.GoToNextScene(7);
    }
}
