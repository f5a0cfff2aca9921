/*
 * Plays numbered scripted sequences in which characters are moved, animated and given lines in a
 * speech panel. StartCurrentDialogue runs the sequence chosen by currentDialogue: it fires
 * onStartDialogue, waits 1 s, awaits the matching Dialogue_N coroutine, then fires onEndDialogue.
 * Each line goes through TalkTextRoutine, which sizes and positions the panel over the speaker and
 * waits for a left click or Space. Several sequences end by calling GoToNextScene, which stops
 * every coroutine here, fades to black and loads a scene by build index; sequences 4, 7 and 11
 * also toggle isReady.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Dialogue : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; CapybaraSleep reads isReady and calls GoToNextScene through it.
    /// </summary>
    public static Dialogue instance;
    [SerializeField] private RectTransform dialoguePanel;
    /// <summary>
    /// Both this and dialogueAnim are read from dialoguePanel in Awake, so the panel needs a
    /// ContentSizeFitter and an Animator on it.
    /// </summary>
    private ContentSizeFitter sizeFitter;
    private Animator dialogueAnim;
    [SerializeField] private TMP_Text dialogueText;
    /// <summary>
    /// Picks the sequence played; Start plays whatever value it holds.
    /// </summary>
    public int currentDialogue;
    [SerializeField] private Actor player;
    [SerializeField] private Actor boy;
    [SerializeField] private Actor capybara;
    private Coroutine talkTextCoroutine;
    private Coroutine dialogueCoroutine;
    private Coroutine startDialogueCoroutine;
    /// <summary>
    /// Static, so listeners subscribe without a reference to the instance; invoked with ?. so
    /// having no listener does nothing.
    /// </summary>
    public static Action onStartDialogue = null;
    public static Action onEndDialogue = null;
    /// <summary>
    /// Shared by the sequences, which only ever set its x, so y and z stay zero and every offset is
    /// horizontal.
    /// </summary>
    private Vector3 offsetPosition;
    [SerializeField] private Transform movePoint;
    public AudioSource capybaraAudio;
    /// <summary>
    /// Starts false; in this class it is raised only at the end of sequences 4, 7 and 11, each of
    /// which first lowers it. CapybaraSleep waits for it before its first sleep.
    /// </summary>
    public bool isReady;
    public Image fadeImage;

    private void Awake()
    {
        instance = this;
        sizeFitter = dialoguePanel.GetComponent<ContentSizeFitter>();
        dialogueAnim = dialoguePanel.GetComponent<Animator>();
        // The panel starts hidden and is shown only while a line is open.
        dialoguePanel.gameObject.SetActive(false);
    }

    private void Start()
    {
        // Locks and hides the cursor; lines are advanced with a left click or Space read directly
        // from Input.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // FadeIn runs alongside the first sequence, which for sequence 0 waits about 2 s before
        // its first line, longer than the 1 s fade.
        StartCoroutine(FadeIn(1f));
        StartCurrentDialogue();
    }

    public void StartCurrentDialogue()
    {
        // Stops a sequence that is still running, and the routine waiting on it, before starting
        // again from currentDialogue.
        if (dialogueCoroutine != null) StopCoroutine(dialogueCoroutine);
        if (startDialogueCoroutine != null) StopCoroutine(startDialogueCoroutine);
        startDialogueCoroutine = StartCoroutine(StartCurrentDialogueRoutine());
    }

    public void StartCurrentDialogue(int id)
    {
        // Sets the sequence first, so the restart plays id rather than the previous value.
        currentDialogue = id;
        StartCurrentDialogue();
    }

    private IEnumerator StartCurrentDialogueRoutine()
    {
        // onStartDialogue fires at once; the sequence itself begins 1 s later.
        StartDialogue();
        yield return Waiting(1);
        if (dialogueCoroutine != null) StopCoroutine(dialogueCoroutine);
        // Each case both stores the handle and waits for the sequence to end; an id outside 0 to
        // 11 plays nothing, yet both events still fire, 1 s apart.
        switch (currentDialogue)
        {
            case 0: yield return dialogueCoroutine = StartCoroutine(Dialogue_0()); break;
            case 1: yield return dialogueCoroutine = StartCoroutine(Dialogue_1()); break;
            case 2: yield return dialogueCoroutine = StartCoroutine(Dialogue_2()); break;
            case 3: yield return dialogueCoroutine = StartCoroutine(Dialogue_3()); break;
            case 4: yield return dialogueCoroutine = StartCoroutine(Dialogue_4()); break;
            case 5: yield return dialogueCoroutine = StartCoroutine(Dialogue_5()); break;
            case 6: yield return dialogueCoroutine = StartCoroutine(Dialogue_6()); break;
            case 7: yield return dialogueCoroutine = StartCoroutine(Dialogue_7()); break;
            case 8: yield return dialogueCoroutine = StartCoroutine(Dialogue_8()); break;
            case 9: yield return dialogueCoroutine = StartCoroutine(Dialogue_9()); break;
            case 10: yield return dialogueCoroutine = StartCoroutine(Dialogue_10()); break;
            case 11: yield return dialogueCoroutine = StartCoroutine(Dialogue_11()); break;
        }
        // Not reached when the sequence calls GoToNextScene, which stops all coroutines here, or
        // when StartCurrentDialogue restarts; so onEndDialogue fires only after sequences 0, 1, 4,
        // 7, 8 and 11.
        EndDialogue();
    }

    private IEnumerator Dialogue_0()
    {
        yield return Waiting(1);
        yield return TalkTextRoutine(player, "Если верить моей карте, то секта святой капибары находится где-то здесь...");
        yield return TalkTextRoutine(player, "Думаю мне стоит пойти по этой дороге... стоп... кажется, там впереди кто-то есть.");
    }

    private IEnumerator Dialogue_1()
    {
        yield return Waiting(1);
        offsetPosition.x = 1;
        // Movement runs on the actor and is not awaited; only the fixed Waiting calls after it
        // hold the sequence while the actor walks.
        MoveTo(player, boy.transform.position + offsetPosition, 2);
        yield return Waiting(1);
        // Holds isUsing for 2 s with animation type 3.
        yield return SetBoolAnim(player, "isUsing", 2, 3);
        boy.Flip(true);
        yield return null;
        yield return TalkTextRoutine(boy, "А?");
        yield return TalkTextRoutine(boy, "Чего тебе?");
        yield return TalkTextRoutine(player, "Я ищу секту святой капибары...");   
        yield return TalkTextRoutine(boy, "Правда? Кхм… Это здорово! Хочешь к нам присоединиться?");
        yield return TalkTextRoutine(player, "Да.");
        yield return TalkTextRoutine(boy, "Это замечательно! Нам как раз не хватает адептов, пошли.");
        boy.Flip(false);
        offsetPosition.x = 4;
        MoveTo(boy, capybara.transform.position + offsetPosition, 3);
        yield return Waiting(2);
    }

    private IEnumerator Dialogue_2()
    {
        yield return Waiting(1);
        yield return TalkTextRoutine(boy, "Это святая капибара, именно ей мы и поклоняемся. Ты бы знала, сколько вокруг происходит чудес, и всё это, благодаря силе священной капибары.");
        capybaraAudio.Play();
        yield return TalkTextRoutine(capybara, "Уа-а-а!");
        yield return TalkTextRoutine(player, "Эм-м... привет...");
        boy.Flip(true);
        yield return TalkTextRoutine(boy, "Подойди поближе к святой капибаре, чтобы она смогла тебя разглядеть.");
        offsetPosition.x = 2.5f;
        MoveTo(player, capybara.transform.position + offsetPosition, 1); 
        boy.Flip(false);
        yield return Waiting(5);
        yield return TalkTextRoutine(boy, "Прежде чем ты сможешь присоединиться, ты должна получить благосклонность святой капибары... попробуй, погладь её.");
        yield return Waiting(1);
        // Here the same bool is held 3 s with type 2.
        yield return SetBoolAnim(player, "isUsing", 3, 2);
        capybaraAudio.Play();
        capybara.Flip(false);
        // Passes a direction, not a point: false gives Vector3.left.
        MoveToRight(capybara, false, 3);
        yield return Waiting(2);
        yield return TalkTextRoutine(player, "Эм-м-м...");
        yield return TalkTextRoutine(boy, "Видимо, она ещё не доверяет тебе... но не расстраивайся, я помогу тебе.");
        player.Flip(true);
        yield return TalkTextRoutine(player, "Поможешь? Как?");
        yield return TalkTextRoutine(boy, "Жди меня сегодня ночью... я приду к тебе.");
        yield return Waiting(1);
        // Loads build index 2 about 3 s later; see GoToNextSceneRoutine.
        GoToNextScene(2);
    }

    private IEnumerator Dialogue_3()
    {
        yield return Waiting(1);
        offsetPosition.x = -2;
        MoveTo(boy, player.transform.position + offsetPosition, 2);
        yield return Waiting(8);
        yield return TalkTextRoutine(boy, "Вот ты где... готова?");
        yield return TalkTextRoutine(player, "Да... наверное... Что я должна сделать?");
        yield return TalkTextRoutine(boy, "Ты должна пойти в дом святой капибары и привести её дом в порядок.");
        yield return TalkTextRoutine(boy, "Подмести полы, расставить всё по местам... ну ты и сама знаешь.");
        yield return TalkTextRoutine(boy, "Когда она проснётся и увидит какая в её доме чистота, она станет гораздо добрей... тогда-то ты и получишь её благосклонность.");
        yield return TalkTextRoutine(player, "Хорошо, я это сделаю.");   
        yield return TalkTextRoutine(boy, "Прежде чем ты уйдёшь, хочу предупредить, она не должна тебя увидеть.");  
        yield return TalkTextRoutine(boy, "Если она вдруг проснётся, из-за своего чуткого сна, просто замри... она плохо видит в темноте, поэтому походит туда-сюда и снова уляжется.");
        yield return TalkTextRoutine(boy, "Ты всё поняла?");
        yield return TalkTextRoutine(player, "Думаю, да.");
        yield return TalkTextRoutine(boy, "Тогда, удачи!");
        GoToNextScene(3);
    }

    private IEnumerator Dialogue_4()
    {
        // Lowered first so anything waiting on isReady holds during these lines, and raised after
        // the last one.
        isReady = false;
        yield return Waiting(1);
        yield return TalkTextRoutine(player, "Вроде всё понятно, я должна навести здесь порядок, и при этом не попасться на глаза капибаре.");
        yield return TalkTextRoutine(player, "Если она вдруг проснётся, я должна замереть и затаить дыхание...");
        yield return TalkTextRoutine(player, "Ну что ж, давай сделаем это.");
        yield return Waiting(1);
        isReady = true;
    }

    private IEnumerator Dialogue_5()
    {
        yield return Waiting(1);
        offsetPosition.x = -2;
        MoveTo(boy, player.transform.position + offsetPosition, 2);
        yield return Waiting(8);
        yield return TalkTextRoutine(boy, "Хорошо, что ты здесь, пошли скорее.");
        yield return TalkTextRoutine(player, "Куда? Что случилось?");
        yield return TalkTextRoutine(boy, "Святая капибара собирается на свой святой завтрак, мы должны её остановить.");
        yield return TalkTextRoutine(player, "Остановить? Почему?");
        yield return TalkTextRoutine(boy, "Я всё тебе расскажу, но позже. Сейчас нужно поспешить.");
        yield return Waiting(0.5f);
        boy.Flip(false);
        MoveToRight(boy, false, 3);
        // Both actors leave together at speeds 3 and 2.5, and the scene changes 2 s later without
        // waiting for them.
        MoveToRight(player, false, 2.5f);
        yield return Waiting(2);
        GoToNextScene(5);
    }

    private IEnumerator Dialogue_6()
    {
        yield return Waiting(0.5f);
        offsetPosition.x = 7;
        // Calls Actor.MoveTo directly, the same call the private MoveTo wrapper makes.
        boy.MoveTo(capybara.transform.position + offsetPosition, 3);
        offsetPosition.x = 8;
        player.MoveTo(capybara.transform.position + offsetPosition, 2);
        yield return Waiting(3);
        yield return TalkTextRoutine(boy, "О, нет! Кажется, мы опоздали...");
        yield return TalkTextRoutine(boy, "Святая капибара требует свой завтрак, но наши запасы еды истощились. ");
        yield return TalkTextRoutine(player, "Ничего страшного, я могу сходить набрать ягод. Ну, или что она там ест?");
        yield return TalkTextRoutine(boy, "Уже поздно, капибара не встанет с этого стула, пока не поест.");
        yield return TalkTextRoutine(player, "Что же нам теперь делать?");
        yield return TalkTextRoutine(boy, "...");
        yield return TalkTextRoutine(boy, "Хм... Точно!");
        yield return TalkTextRoutine(boy, "Мы отнесём её на питательный водоём!");
        yield return TalkTextRoutine(player, "Питательный водоём? Что это?");
        yield return TalkTextRoutine(boy, "Некогда объяснять, скорее помоги мне...");
        yield return Waiting(0.5f);
        offsetPosition.x = -1.5f;
        MoveTo(boy, capybara.transform.position + offsetPosition, 3);
        offsetPosition.x = 1.5f;
        MoveTo(player, capybara.transform.position + offsetPosition, 2);
        yield return Waiting(5);
        boy.Flip(true);
        yield return Waiting(1);
        GoToNextScene(6);
    }

    private IEnumerator Dialogue_7()
    {
        isReady = false;
        yield return Waiting(1);
        yield return TalkTextRoutine(boy, "Мы должны быть внимательны, священная еда должна попадать прямо в рот капибаре.");
        yield return TalkTextRoutine(boy, "Если еда попадёт ей на тело, или лицо, пока она жуёт, это очень разозлит её.");
        yield return TalkTextRoutine(boy, "Ты ведь не хочешь на себе почувствовать гнев капибары?");
        yield return TalkTextRoutine(player, "Нет.");
        yield return TalkTextRoutine(boy, "Вот и я, нет. Давай скорее покормим её.");
        yield return TalkTextRoutine(capybara, "Уа-а-а!");
        yield return Waiting(1);
        isReady = true;
    }

    private IEnumerator Dialogue_8()
    {
        yield return Waiting(2);
        yield return TalkTextRoutine(boy, "Святая капибара тобой очень довольна, видишь, она даже позволила тебе на ней покататься.");
        yield return TalkTextRoutine(capybara, "Уа-а-а!");
        yield return TalkTextRoutine(boy, "Давай же, прокати нас священная капибара!");
    }

    private IEnumerator Dialogue_9()
    {
        yield return Waiting(0.5f);
        capybaraAudio.Play();
        // Starts a speed 16 move to movePoint and the jump trigger with type 1, then at once
        // begins the scene change, which loads index 8 after about 3 s.
        MoveTo(capybara, movePoint.position, 16);
        SetTriggerAnim(capybara, "isJumpInWater", 1);
        GoToNextScene(8);
    }

    private IEnumerator Dialogue_10()
    {
        yield return Waiting(1);
        yield return TalkTextRoutine(player, "Уф-ф! Что это было?");
        yield return TalkTextRoutine(boy, "Не переживай, всё так задумано, хе-хе!");
        yield return TalkTextRoutine(boy, "Это священное озеро, капибара любит в нём купаться. Посмотри, видишь какая она довольная?");
        yield return TalkTextRoutine(capybara, "Уа-а-а!");
        yield return TalkTextRoutine(boy, "Что?");
        yield return TalkTextRoutine(capybara, "Уа-а-а!");
        yield return TalkTextRoutine(boy, "Ты уверена? Думаешь, она готова?");
        yield return TalkTextRoutine(capybara, "Уа-а-а!");
        yield return TalkTextRoutine(boy, "Священная капибара хочет исполнить ритуальный танец... с тобой.");
        yield return TalkTextRoutine(player, "Нет-нет! Я не умею!");
        yield return TalkTextRoutine(capybara, "Уа-а-а!");
        yield return Waiting(1);
        GoToNextScene(9);
    }

    private IEnumerator Dialogue_11()
    {
        isReady = false;
        yield return Waiting(1);
        yield return TalkTextRoutine(boy, "Вот и настал день твоего посвящения, ты готова к священному танцу?");
        yield return TalkTextRoutine(player, "Нет...");
        yield return TalkTextRoutine(boy, "Это не сложно, просто повторяй наши движения и следуй в такт.");
        yield return TalkTextRoutine(capybara, "Уа-а-а!");
        yield return Waiting(0.5f);
        capybaraAudio.Play();
        isReady = true;
    }

    private void StartDialogue() => onStartDialogue?.Invoke();

    private void EndDialogue() => onEndDialogue?.Invoke();

    private IEnumerator Waiting(float sec)
    {
        // Used as a nested yield: the caller resumes after sec seconds of scaled time.
        yield return new WaitForSeconds(sec);
    }

    public void TalkText(Actor actor, string text)
    {
        // Stops only a line started through TalkText; lines yielded inside sequences are not
        // tracked here.
        if (talkTextCoroutine != null) StopCoroutine(talkTextCoroutine);
        talkTextCoroutine = StartCoroutine(TalkTextRoutine(actor, text));
    }

    private IEnumerator TalkTextRoutine(Actor actor, string text)
    {
        // Example: a 3-character line keeps the panel at its preferred width; a 60-character line
        // fixes the width at 400 and stops the fitter resizing it horizontally.
        if (text.Length <= 20) sizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        else
        {
            dialoguePanel.sizeDelta = new Vector2(400, dialoguePanel.sizeDelta.y);
            sizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        }
        // Placed once when the line opens; the panel does not follow an actor that moves while it
        // is shown.
        SetDialoguePosition(actor.dialoguePos);
        dialogueText.text = text;
        dialoguePanel.gameObject.SetActive(true);
        dialogueAnim.SetTrigger("isOpen");
        // Input during the first 0.7 s is ignored, so each line takes at least 1.3 s in all.
        yield return new WaitForSeconds(0.7f);
        // Both checks are true only on the press frame, so a held key advances just one line.
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space));
        yield return Waiting(0.3f);
        // isClose fires 0.3 s after the press, and the panel is hidden 0.3 s later, after the
        // close animation has had that time to play.
        dialogueAnim.SetTrigger("isClose");
        yield return Waiting(0.3f);
        dialoguePanel.gameObject.SetActive(false);
    }

    public void SetDialoguePosition(Transform target)
    {
        // Uses Camera.main on each call and moves the panel to the target's screen pixel point; z
        // holds the distance from the camera.
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(target.position);
        dialoguePanel.position = screenPosition;
    }

    private IEnumerator SetBoolAnim(Actor actor, string animName, float sec, int typeAnim = 1)
    {
        // type is set before the bool so it is already in place on the frame the bool rises.
        actor.anim.SetInteger("type", typeAnim);
        actor.anim.SetBool(animName, true);
        yield return new WaitForSeconds(sec);
        // Only clears the bool; the type value is left as set.
        actor.anim.SetBool(animName, false);
    }

    public void SetTriggerAnim(Actor actor, string animName, int typeAnim = 1)
    {
        actor.anim.SetInteger("type", typeAnim);
        actor.anim.SetTrigger(animName);
    }

    private void MoveTo(Actor actor, Vector3 target, float speed) => actor.MoveTo(target, speed);

    private void MoveToRight(Actor actor, bool facingRight, float speed)
    {
        // Sends a unit direction rather than a position.
        Vector3 target = facingRight ? Vector3.right : Vector3.left;
        actor.MoveToRight(target, speed);
    }

    private void Flip(Actor actor, bool lookToRight) => actor.Flip(lookToRight);

    public void GoToNextScene(int id)
    {
        // Stops every coroutine on this object, including the calling sequence, the routine
        // waiting on it, any open line and a running fade.
        StopAllCoroutines();
        StartCoroutine(GoToNextSceneRoutine(id));
    }

    private IEnumerator GoToNextSceneRoutine(int id)
    {
        // Timing: 1 s wait, 1 s FadeOut at its default, 1 s wait, so the load comes about 3 s
        // after the call.
        yield return Waiting(1);
        yield return FadeOut();
        yield return Waiting(1);
        // Loads by build index, replacing the current scene.
        SceneManager.LoadScene(id);
    }

    public IEnumerator FadeOut(float duration = 1f)
    {
        float elapsedTime = 0f;
        Color startColor = new Color(0, 0, 0, 0);
        Color targetColor = new Color(0, 0, 0, 1);
        // A duration of zero or less skips the loop and sets black at once.
        if (duration > 0)
        {
            while (elapsedTime < duration)
            {
                // elapsedTime / duration stays below 1 inside the loop, so the exact target is set
                // after it; at 1 s and 0.016 s frames the last blend is near 0.99.
                fadeImage.color = Color.Lerp(startColor, targetColor, elapsedTime / duration);
                elapsedTime += Time.deltaTime;
                yield return null;
            }
        }
        fadeImage.color = targetColor;
    }

    public IEnumerator FadeIn(float duration = 1f)
    {
        float elapsedTime = 0f;
        Color startColor = new Color(0, 0, 0, 1);
        Color targetColor = new Color(0, 0, 0, 0);
        // Fades the same image from black back to clear, the reverse of FadeOut; Start runs it
        // with 1 s.
        while (elapsedTime < duration)
        {
            fadeImage.color = Color.Lerp(startColor, targetColor, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        fadeImage.color = targetColor;
    }
}
