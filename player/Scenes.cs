// The three scenes, built in code as the Unity scenes would hold them: objects, serialised fields
// (set by reflection), buttons' listeners, animation clips' events, and prefabs (inactive objects).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Scenes
{
    /// <summary>
    /// The GameObject constructor registers the object with the engine. Parenting comes before
    /// localPosition, so x and y are relative to the parent, or world values when there is none.
    /// Scenes are built while the engine is not playing, so SetActive here only stores the flag and
    /// wakes nothing.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null, bool active = true, string tag = "Untagged", string layer = "Default")
    {
        GameObject g = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        g.transform.SetParent(parent?.transform);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Fields come in name and value pairs, such as "size", new Vector2(1, 5). Names are looked up
    /// on T exactly, including case. A misspelt name, or a field private to a base class, is not
    /// found and the call throws, and an odd count of arguments throws too.
    /// </summary>
    static T Set<T>(T component, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    /// <summary>
    /// The component is added and filled while the scene is still being built, so its serialised
    /// fields are set before the engine sends it Awake.
    /// </summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new() => Set(g.AddComponent<T>(), fields);

    static Text Label(string name, string text, GameObject parent = null)
    {
        Text label = Add<Text>(Make(name, 0, 0, parent));
        label.text = text;
        return label;
    }

    /// <summary>
    /// Listeners are added in the order given, so Play sounds the click before it loads the level.
    /// </summary>
    static GameObject Button(GameObject g, params UnityAction[] actions)
    {
        Button button = Add<Button>(g);
        foreach (UnityAction action in actions) button.onClick.AddListener(action);
        return g;
    }

    static GameObject Button(string name, GameObject parent, params UnityAction[] actions) => Button(Make(name, 0, 0, parent), actions);

    static Sprite Picture(string name) => new Sprite { name = name };
    static AudioClip Clip(string name) => new AudioClip { name = name };
    /// <summary>
    /// The returned action calls SendMessage on the object it is given, which reaches every
    /// Behaviour on that object that has the method.
    /// </summary>
    static Action<GameObject> Send(string method) => g => g.SendMessage(method);

    /// <summary>
    /// Events come in threes: clip name, time and message. The time must be a boxed float, such as
    /// 0.5f; an int or double there throws on the cast.
    /// </summary>
    static Animator Clips(GameObject g, params object[] events)
    {
        Animator animator = Add<Animator>(g);
        for (int i = 0; i < events.Length; i += 3) animator.On((string)events[i], (float)events[i + 1], Send((string)events[i + 2]));
        return animator;
    }

    static BoxCollider2D Box(GameObject g, float width, float height) => Add<BoxCollider2D>(g, "size", new Vector2(width, height));

    public static void Loading()
    {
        Add<GameManager>(Make("GameManager"));
        GameObject audio = Make("AudioManager");
        // The AudioSource is created as an argument, so it is added to the same object before the
        // AudioManager and is already there when its field is set.
        Add<AudioManager>(audio, "soundEffect", Add<AudioSource>(audio), "clickButtonSoundEffect", Clip("click"));
        // The loading label starts at 0%, and this LoadAdvertisement starts with loading set and a
        // fake time of 1.
        Add<LoadAdvertisement>(Make("Loading"), "loading", true, "loadingText", Label("Loading Text", "0%"), "fakeTimeAmount", 1f);
    }

    public static void Home()
    {
        // Exit starts hidden and parents the question and the Yes and No buttons, so those can
        // only be pressed while Quit has shown the panel.
        GameObject exit = Make("Exit", active: false);
        GameObject sound = Make("Sound");
        HomeUI home = Add<HomeUI>(Make("HomeUI"), "soundOn", Picture("sound on"), "soundOff", Picture("sound off"), "soundButton", Add<Image>(sound),
            "questionText", Label("Question", "Do you want to exit game ?", exit), "ExitLayout", exit);
        LoadAdvertisement advertisement = Add<LoadAdvertisement>(Make("Advertisement"));
        // 2 is the Level scene's number in Game.Begin's array.
        Button("Play", null, home.PlaySoundClickButton, () => advertisement.LoadSceneAndShowAdvertisement(2));
        Button(sound, home.PlaySoundClickButton, home.SwitchSound);
        Button("Quit", null, home.QuitGame, () => exit.SetActive(true));
        Button("Yes", exit, home.YesQuitGame);
        Button("No", exit, home.PlaySoundClickButton, () => exit.SetActive(false));
    }

    // A plant prefab: 0 health means no HealthManager.
    static GameObject Plant(string name, int health, out HealthManager healthManager)
    {
        // The prefab is inactive, so it is never woken itself; only its active copies get Awake
        // and OnEnable.
        GameObject g = Make(name, active: false, tag: "Plant", layer: "Plant");
        Add<SpriteRenderer>(g);
        Box(g, 0.8f, 0.6f);
        healthManager = health > 0 ? Add<HealthManager>(g, "maxHealth", health) : null;
        return g;
    }

    static GameObject Effect(string name)
    {
        GameObject g = Make(name, active: false);
        Add<AutoDestroy>(g);
        // The clip, the entry hash and the object all share one name, such as Hit, and the event
        // at 0.3 sends DestroySelf.
        Clips(g, name, 0.3f, "DestroySelf").entry = Animator.StringToHash(name);
        return g;
    }

    // Lanes are 1 unit high: a plant and a cart fill the lower part of theirs, a fly zombie flies
    // above it.
    public static void Level()
    {
        GameObject camera = Make("Main Camera", 7, 2.5f, tag: "MainCamera");
        Add<Camera>(camera);
        // The camera starts at x 7, and the Play clip's event at 0.5 moves it to (4.5, 2.5), the
        // centre of the floor.
        Add<Animator>(camera).On("Play", 0.5f, g => g.transform.position = new Vector3(4.5f, 2.5f, 0));

        // A 9 by 5 floor centred at (4.5, 2.5) covers x 0 to 9 and y 0 to 5, which is five lanes.
        GameObject floor = Make("Floor", 4.5f, 2.5f, layer: "Floor");
        BoxCollider2D floorCollider = Box(floor, 9, 5);
        // The collider starts disabled and is handed to LevelManager as floorCollider.
        floorCollider.enabled = false;
        Add<FloorInteractive>(floor, "floorWidth", 9, "floorHeight", 5);
        // The Brain box covers x from -2 to -1, just left of the floor; Finish covers x from 9.75
        // to 10.25, just past its right edge.
        Box(Make("Brain", -1.5f, 2.5f, tag: "Brain"), 1, 5);
        Box(Make("Finish", 10, 2.5f, tag: "Finish"), 0.5f, 5);

        Transform[] spawnPoints = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // Lane i is centred at y i + 0.5: lane 2 has its cart at (-0.5, 2.5) and its spawn
            // point at (12, 2.5).
            GameObject cart = Make("BombCart " + i, -0.5f, i + 0.5f);
            Box(cart, 0.8f, 0.6f);
            Add<Rigidbody2D>(cart);
            Add<Animator>(cart);
            Add<BombCart>(cart, "movementSpeed", 5, "bombCartRun", Clip("bomb cart"));
            spawnPoints[i] = Make("Spawn " + i, 12, i + 0.5f).transform;
        }

        GameObject hit = Effect("Hit");
        GameObject projectile = Make("Projectile", active: false);
        Box(projectile, 0.3f, 0.3f);
        // The hit effect lies outside the projectile's hierarchy, so Instantiate leaves that
        // reference on the Hit prefab rather than remapping it to a copy.
        Add<CurveProjectile>(projectile, "damage", 1, "radius", 0.3f, "gravity", 9.8f, "defaultAngle", 45f, "distanceOffset", 0.5f, "hitEffect", hit, "explosionSoundEffect", Clip("hit"));

        // The out variable is reused for every plant. Each value is passed on before the next
        // Plant call overwrites it.
        GameObject sunPlant = Plant("Sun Plant", 3, out HealthManager health);
        Add<SunPlant>(sunPlant, "sunAmount", 25, "produceTime", 5f, "healthManager", health);

        GameObject thrower = Plant("Thrower", 3, out health);
        Clips(thrower, "Attack", 0.5f, "Attack");
        // Hand is a child of Thrower, so when the plant is instantiated, spawnPosition is remapped
        // to the copy's own Hand, 0.3 to its right.
        Add<ThrowerPlant>(thrower, "attackRange", 6f, "projectile", projectile, "spawnPosition", Make("Hand", 0.3f, 0, thrower).transform, "healthManager", health);

        // With 0 health, health comes back null, and Capsicum gets no healthManager field.
        GameObject capsicum = Plant("Capsicum", 0, out health);
        // Two events share the Explosion clip: Explosion at 0.5, then AutoDestroy at 0.6.
        Clips(capsicum, "Explosion", 0.5f, "Explosion", "Explosion", 0.6f, "AutoDestroy");
        Add<Capsicum>(capsicum, "radius", 1f, "explosionSoundEffect", Clip("explosion"));

        GameObject carnivourous = Plant("Carnivourous", 3, out health);
        Clips(carnivourous, "Attack", 0.5f, "Attack");
        Add<Carnivourous>(carnivourous, "attackRange", 1.5f, "effect", Effect("Flame"), "raycastOrigin", carnivourous.transform, "spawnPosition", Make("Mouth", 0, 0.3f, carnivourous).transform,
            "healthManager", health, "flameThroweSoundEffect", Clip("flame"));

        GameObject melee = Make("Zombie", active: false, tag: "Zombie", layer: "Zombie");
        // GetMask returns an int, and FieldInfo.SetValue applies no conversion operators, so the
        // cast to LayerMask is needed before the value is stored.
        Add<MeleeZombie>(melee, "damage", 1, "attackRange", 0.5f, "movementSpeed", 0.5f, "plantLayer", (LayerMask)LayerMask.GetMask("Plant"), "ignoreLayer", (LayerMask)LayerMask.GetMask("Ignore Raycast"),
            "animator", Clips(melee, "Attack", 1f, "LauchAttack", "Dead", 0.5f, "AutoDestroy"), "rigidBody2D", Add<Rigidbody2D>(melee), "zombieHitBox", Box(melee, 0.6f, 0.6f),
            "raycastOrigin", Make("Mouth", -0.3f, 0, melee).transform, "healthManager", Add<HealthManager>(melee, "maxHealth", 3), "attackSoundEffect", Clip("bite"));

        GameObject fly = Make("Fly Zombie", active: false, tag: "Zombie", layer: "Zombie Fly");
        // The offset lifts the 0.6 by 0.3 hitbox 0.5 above the zombie's position.
        Add<FlyZombie>(fly, "movementSpeed", 0.4f, "animator", Clips(fly, "Dead", 0.5f, "AutoDestroy"), "rigidBody2D", Add<Rigidbody2D>(fly),
            "zombieHitBox", Set(Box(fly, 0.6f, 0.3f), "offset", new Vector2(0, 0.5f)), "healthManager", Add<HealthManager>(fly, "maxHealth", 2));

        GameObject[] prefabs = { sunPlant, thrower, capsicum, carnivourous };
        int[] prices = { 50, 100, 150, 100 };
        int[] cooldowns = { 5, 5, 10, 5 };
        PlantStorage[] plants = new PlantStorage[15];
        for (int i = 0; i < plants.Length; i++)
        {
            // The 15 entries cycle through the four kinds by i % 4: entry 6 is Capsicum, costing
            // 150 with a cooldown of 10. Entries of one kind share one prefab object.
            plants[i] = new PlantStorage { selectIcon = Picture("plant " + i), consumePrice = prices[i % 4], cooldown = cooldowns[i % 4], prefab = prefabs[i % 4] };
        }

        GameUI gameUI = Add<GameUI>(Make("GameUI"));
        LoadAdvertisement advertisement = Add<LoadAdvertisement>(Make("Advertisement"));
        // The HUD starts hidden and is shown by the Show HUD event.
        GameObject hud = Make("HUD", active: false);
        GameObject shovel = Make("Shovel", 0, 0, hud);
        LevelManager levelManager = Add<LevelManager>(Make("LevelManager"), "shovelAnimator", Add<Animator>(shovel), "floorCollider", floorCollider, "shovelSoundEffect", Clip("shovel"),
            "createPlantSoundEffect", Clip("plant"), "plantStorageList", new PlantStorageList { plant = plants });
        // The Preview object sits at (12, 2.5), level with lane 2's spawn point.
        Add<ObjectSpawn>(Make("ObjectSpawn"), "zombieCount", 3, "spawnDelay", 5f, "preview", Make("Preview", 12, 2.5f), "zombiePrefabs", new[] { melee, fly }, "spawnPoints", spawnPoints);

        Button(shovel, levelManager.SelectShovel);
        GameObject paused = Make("Paused", active: false);
        // Pause and Resume both call PauseGame and differ only in whether they show or hide the
        // Paused panel.
        Button("Pause", hud, levelManager.PauseGame, () => paused.SetActive(true));
        Button("Resume", paused, levelManager.PauseGame, () => paused.SetActive(false));
        GameObject win = Make("Win", active: false);
        GameObject lose = Make("Lose", active: false);
        // Each panel gets two buttons: Next on Win and Replay on the others, both loading scene 2,
        // plus Menu loading scene 1. Because these names repeat, press finds the one on whichever
        // panel is active.
        foreach (GameObject panel in new[] { paused, win, lose })
        {
            Button(panel == win ? "Next" : "Replay", panel, gameUI.PlaySoundClickButton, () => advertisement.LoadSceneAndShowAdvertisement(2));
            Button("Menu", panel, gameUI.PlaySoundClickButton, () => advertisement.LoadSceneAndShowAdvertisement(1));
        }

        GameObject select = Make("Select");
        GameObject items = Make("Items", 0, 0, select);
        // The 15 item objects get an Image, a Button and an empty price label, but no listeners
        // here.
        for (int i = 0; i < plants.Length; i++)
        {
            GameObject item = Make("Item " + i, 0, 0, items);
            Add<Image>(item);
            Add<Button>(item);
            Label("Item Price " + i, "", item);
        }
        Sprite mask = Picture("mask");
        GameObject bar = Make("Bar");
        for (int i = 0; i < 5; i++)
        {
            // A C# for loop shares one i across iterations, so without this copy every slot's
            // lambda would see 5.
            int slot = i;
            GameObject g = Button("Slot " + i, bar, () => gameUI.PlantButtonClick(slot));
            // The icon starts with the mask sprite and the cooldown fill starts at 0.
            Add<Image>(Make("Icon", 0, 0, g), "sprite", mask);
            Add<Image>(Make("Cooldown", 0, 0, g), "fillAmount", 0f);
            Label("Slot Price " + i, "", g);
        }
        GameObject start = Button("Start", select, gameUI.StartGame);
        // The Button helper returns an active object, so Start is hidden separately.
        start.SetActive(false);
        GameObject selectIcon = Make("Select Icon", active: false);
        Add<Image>(selectIcon);

        // Clips adds an Animator with no events. Its Hide Select event at 0.5 hides Select and
        // sends ShowHUD to the GameUI object.
        Clips(gameUI.gameObject).On("Hide Select", 0.5f, g =>
        {
            select.SetActive(false);
            g.SendMessage("ShowHUD");
        });
        // This fetches the same Animator to add Show HUD, which reveals the HUD at 0.5.
        gameUI.GetComponent<Animator>().On("Show HUD", 0.5f, g => hud.SetActive(true));
        // The GameUI fields are set after the buttons that use it, but still while the scene is
        // being built, so they are in place before its Awake. Enabled items are tinted white and
        // disabled ones half grey.
        Set(gameUI, "sunText", Label("Sun", "0"), "levelText", Label("Level", ""), "progressBar", Add<Slider>(Make("Progress", 0, 0, hud)),
            "menuText", Label("Menu Text", "Menu", paused), "winText", Label("Win Text", "You win !", win), "loseText", Label("Lose Text", "You lose !", lose),
            "resumeText", Label("Resume Text", "Resume", paused), "replayText", Label("Replay Text", "Replay", paused), "choosePlantText", Label("Choose Text", "Choose plants", select),
            "UIMask", mask, "enableColor", new Color(1, 1, 1), "disableColor", new Color(0.5f, 0.5f, 0.5f), "winLayout", win, "loseLayout", lose, "startButton", start,
            "plantSelectIcon", selectIcon, "plantItemContent", items, "plantButtonContent", bar,
            "winSoundEffect", Clip("win"), "loseSoundEffect", Clip("lose"));
    }
}
