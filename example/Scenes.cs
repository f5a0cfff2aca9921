using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's scenes aren't here, so this makes each scene's objects in code and sets the
/// scripts' inspector fields, as the engine would when it loads the scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Not a build index of the game: no script loads the pose game, so the start loads it alone.
    /// </summary>
    public const int Pose = 10;

    private static Actor player, boy, capybara;

    public static void Start(int buildIndex)
    {
        Engine.Builder = Build;
        Engine.Start(buildIndex);
    }

    /// <summary>
    /// The main menu's buttons; false where there is no such button.
    /// </summary>
    public static bool Click(string button)
    {
        MainMenu menu = Engine.Find("MainMenu")?.GetComponent<MainMenu>();
        if (menu == null || (button != "NewGame" && button != "Exit")) return false;
        if (button == "NewGame") menu.NewGame();
        else menu.Exit();
        return true;
    }

    private static bool Build(int buildIndex)
    {
        switch (buildIndex)
        {
            case 0:
                new GameObject("MainMenu").AddComponent<MainMenu>();
                return true;
            case 1:
                // Walking left: the boy, then the capybara.
                Cast(0, 0, -10, -24);
                Trigger(1, -6);
                Trigger(2, -15);
                return true;
            case 2:
                Cast(3, 0, -12, -30);
                return true;
            case 3:
                Cast(4, 0, -30, -10);
                Tidying();
                return true;
            case 4:
                Cast(5, 0, -12, -30);
                return true;
            case 5:
                Cast(6, 14, 12, 0);
                return true;
            case 6:
                Cast(7, 4, 6, 0, false);
                Feeding();
                return true;
            case 7:
                // The lake the capybara jumps into lies past the trigger.
                Cast(8, 0, 3, -10, true, -25);
                Trigger(9, -7);
                return true;
            case 8:
                Cast(10, 0, -2, -4);
                return true;
            case 9:
                Cast(11, 2, -2, 0, false);
                Dance();
                return true;
            case Pose:
                Set(new GameObject("PoseGame").AddComponent<PoseController>(), "poses", new List<PoseController.Pose>
                {
                    new PoseController.Pose { poseName = "Звезда", keys = new List<KeyCode> { KeyCode.A, KeyCode.D } },
                    new PoseController.Pose { poseName = "Мостик", keys = new List<KeyCode> { KeyCode.W, KeyCode.S, KeyCode.Space } }
                });
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// What every story scene holds: the camera, the three actors and the dialogue. A player who
    /// walks has a CharacterController and a PlayerController, and the camera follows it.
    /// </summary>
    private static void Cast(int sequence, float playerX, float boyX, float capybaraX, bool walks = true, float movePointX = 0)
    {
        GameObject camera = Make(null, "Main Camera", playerX, 2);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        player = MakeActor("Player", playerX);
        player.gameObject.tag = "Player";
        if (walks)
        {
            player.gameObject.AddComponent<CharacterController>().size = new Vector3(0.5f, 2, 0.5f);
            player.gameObject.AddComponent<PlayerController>();
            Set(camera.AddComponent<FollowCamera>(), "offset", new Vector3(0, 2, -10));
        }
        boy = MakeActor("Boy", boyX);
        capybara = MakeActor("Capybara", capybaraX);

        GameObject panel = new GameObject("DialoguePanel");
        RectTransform panelTransform = panel.AddComponent<RectTransform>();
        panel.AddComponent<ContentSizeFitter>();
        panel.AddComponent<Animator>();
        Set(new GameObject("Dialogue").AddComponent<Dialogue>(),
            "dialoguePanel", panelTransform,
            "dialogueText", Make(panelTransform, "Bubble", 0).AddComponent<TMP_Text>(),
            "fadeImage", new GameObject("Fade").AddComponent<Image>(),
            "capybaraAudio", capybara.sound,
            "movePoint", Make(null, "MovePoint", movePointX).transform,
            "player", player,
            "boy", boy,
            "capybara", capybara,
            "currentDialogue", sequence);
    }

    /// <summary>
    /// Stands on the floor facing left, with a point above its head for its speech bubbles.
    /// </summary>
    private static Actor MakeActor(string name, float x)
    {
        GameObject actor = Make(null, name, x);
        actor.transform.rotation = Quaternion.Euler(0, 180, 0);
        actor.AddComponent<Animator>();
        return Set(actor.AddComponent<Actor>(),
            "dialoguePos", Make(actor.transform, name + "Head", x, 2.2f).transform,
            "sound", Sound(name + "Voice"));
    }

    private static void Trigger(int sequence, float x)
    {
        GameObject trigger = Make(null, "Trigger" + sequence, x, 1);
        Box(trigger, 1, 2);
        Set(trigger.AddComponent<TriggerStartDialogue>(), "numberDialogue", sequence);
    }

    /// <summary>
    /// Scene 3: put the book on the shelf, then sweep two dirty spots and put the broom back,
    /// while the capybara sleeps in its bed on the left.
    /// </summary>
    private static void Tidying()
    {
        PickupItem book = Item("Book", 2);
        PickupItem broom = Item("Broom", 9);
        broom.isTool = true;
        Animator broomAnimator = broom.gameObject.AddComponent<Animator>();
        GameObject hero = player.gameObject;
        Set(hero.AddComponent<PlayerPickup>(),
            "holdPoint", Make(hero.transform, "Hands", 0, 1).transform,
            "venikAnim", broomAnimator,
            "takeItemAudio", Sound("TakeItemAudio"),
            "cleaningAudio", Sound("CleaningAudio"));
        hero.AddComponent<PlayerSleepDetector>();

        Set(capybara.gameObject.AddComponent<CapybaraSleep>(),
            "pointLeft", Make(null, "PointLeft", -14).transform,
            "pointRight", Make(null, "PointRight", -3).transform,
            "bedPoint", Make(null, "Bed", -10).transform,
            "warningIcon", Make(capybara.transform, "WarningIcon", -10, 2.5f),
            "sleepAudio", Sound("SleepAudio"),
            "alertAudio", Sound("AlertAudio"),
            "useAudio", Sound("UseAudio"),
            "angryAudio", Sound("AngryAudio"));

        Set(new GameObject("TaskManager").AddComponent<TaskManager>(),
            "questText", new GameObject("Quest").AddComponent<TMP_Text>(),
            "tasks", new List<TaskManager.Task>
            {
                new TaskManager.Task
                {
                    taskName = "Поставь книгу на полку.",
                    type = TaskManager.TaskType.PlaceItem,
                    itemToPickup = book,
                    itemPlaceZone = Zone<PlaceZone>("Shelf", 6)
                },
                new TaskManager.Task
                {
                    taskName = "Подмети пол метлой.",
                    type = TaskManager.TaskType.CleanWithTool,
                    tool = broom,
                    cleanZones = new List<CleanZone> { Zone<CleanZone>("Dirt1", 4).GetComponent<CleanZone>(), Zone<CleanZone>("Dirt2", 12).GetComponent<CleanZone>() },
                    toolPlaceZone = Zone<PlaceZone>("BroomPlace", 9)
                }
            });
    }

    private static PickupItem Item(string name, float x)
    {
        GameObject item = Make(null, name, x, 0.25f);
        Box(item, 0.5f, 0.5f);
        return item.AddComponent<PickupItem>();
    }

    private static Transform Zone<T>(string name, float x) where T : MonoBehaviour
    {
        GameObject zone = Make(null, name, x, 0.05f);
        Box(zone, 1.2f, 0.1f);
        zone.AddComponent<T>();
        return zone.transform;
    }

    /// <summary>
    /// Scene 6: the capybara rides the cart; food flies up from a spawner on each side and falls
    /// back where it rose. Here the object tagged Player is the capybara's body.
    /// </summary>
    private static void Feeding()
    {
        player.gameObject.tag = "Untagged";
        GameObject cart = Make(null, "Cart", 0);
        capybara.transform.position = new Vector3(0, 1, 0);
        capybara.transform.SetParent(cart.transform);
        Box(capybara.gameObject, 2, 1, "Player");
        GameObject mouth = Make(capybara.transform, "Mouth", 1.4f, 1.7f);
        Box(mouth, 0.8f, 0.4f, "Mouth");
        Set(cart.AddComponent<CartController>(),
            "anim", capybara.GetComponent<Animator>(),
            "chewingAnim", mouth.AddComponent<Animator>(),
            "needSatiety", 5,
            "splashAudio", Sound("SplashAudio"),
            "angryAudio", Sound("AngryAudio"),
            "chewingAudio", Sound("ChewingAudio"),
            "hitAudio", Sound("HitAudio"));
        Box(Make(null, "Ground", 0, -0.5f), 40, 1, "Ground");

        GameObject berry = Engine.Prefab("Berry");
        berry.AddComponent<Rigidbody>();
        Box(berry, 0.4f, 0.4f);
        berry.AddComponent<FoodItem>();
        Set(new GameObject("FoodSpawner").AddComponent<FoodSpawner>(),
            "foodPrefab", new[] { berry },
            "spawners", new[] { Make(null, "SpawnerLeft", -5, 4).transform, Make(null, "SpawnerRight", 5, 4).transform });
    }

    /// <summary>
    /// Scene 9: arrows fall from above through the hit zone at the actors' feet.
    /// </summary>
    private static void Dance()
    {
        List<RhythmController.Arrow> arrows = new List<RhythmController.Arrow>();
        foreach (KeyCode key in new[] { KeyCode.W, KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.Space })
        {
            GameObject prefab = Engine.Prefab("Arrow" + key);
            Box(prefab, 0.5f, 0.5f);
            prefab.AddComponent<ArrowNote>();
            arrows.Add(new RhythmController.Arrow { key = key, prefab = prefab });
        }
        Box(Make(null, "HitZone", 0), 10, 1, "HitZone");
        Set(new GameObject("Rhythm").AddComponent<RhythmController>(),
            "arrows", arrows,
            "spawnPoint", Make(null, "SpawnPoint", 0, 8).transform,
            "errorAudio", Sound("ErrorAudio"),
            "hitAudio", Sound("HitAudio"),
            "capybaraAnim", capybara.GetComponent<Animator>(),
            "boyAnim", boy.GetComponent<Animator>(),
            "playerAnim", player.GetComponent<Animator>());
    }

    private static GameObject Make(Transform parent, string name, float x, float y = 0)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, 0);
        gameObject.transform.SetParent(parent);
        return gameObject;
    }

    private static void Box(GameObject gameObject, float width, float height, string tag = "Untagged")
    {
        gameObject.AddComponent<Collider>().size = new Vector3(width, height, 1);
        gameObject.tag = tag;
    }

    private static AudioSource Sound(string name) => new GameObject(name).AddComponent<AudioSource>();

    /// <summary>
    /// Sets the inspector's fields by name, as the engine does when it loads a scene.
    /// </summary>
    private static T Set<T>(T component, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        return component;
    }
}
