// Scene 0 built from code, in place of the Unity scene file: the objects, their components, wiring
// and values, with blank placeholder sprites and clips (named, no art).
using System;
using System.Reflection;
using BrataVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An on-screen button's pointer down and up, as the scene's pointer events send them.
/// </summary>
public class PointerEvents : MonoBehaviour
{
    /// <summary>
    /// AddPointerButton sets both to InputManager handlers. Program's press command and the tests
    /// call them directly, so a PointerEvents added anywhere else has null here.
    /// </summary>
    public Action down;
    public Action up;
}

public static class Scene
{
    /// <summary>
    /// Runs inside Engine.Build while building is set, so the SetActive calls below send no
    /// OnEnable or OnDisable; the first Frame afterwards sends OnEnable and Start. A scene reload
    /// runs this again, so every object and asset must be made fresh on each call.
    /// </summary>
    public static void Build(bool mobile)
    {
        BGMoveing background = Make("Background").AddComponent<BGMoveing>();
        background.wheel = AddSprite("Wheel", background.transform, "wheel").transform;
        background.stary = AddSprite("Stars", background.transform, "stars");
        // With speed 2, the tests expect the star strip to widen from 10 to about 12 in one
        // second. With speed_roat 30, they expect the wheel to turn about 165 degrees in 5.5
        // seconds.
        background.stary.size = new Vector2(10, 2);
        background.width = 10;
        background.speed = 2;
        background.speed_roat = 30;

        Music music = Make("Music").AddComponent<Music>();
        music.audioSource = music.gameObject.AddComponent<AudioSource>();
        // AudioSource prints these names as "sound: NAME", and the tests match those lines, so
        // renaming a clip breaks them.
        music.audioClips = new[] { Clip("bark"), Clip("failure"), Clip("start a"), Clip("start b"), Clip("harder") };

        // The editor fills the list through OnValidate; each character then gets its sprites.
        DataPanci data = Make("DataPanci").AddComponent<DataPanci>();
        data.charaterMsgs = new CharaterMsg[0];
        // SendMessage reaches OnValidate through reflection even if it is private. The tests show
        // that, starting from the empty array, the list then holds one entry per Chararter value,
        // named after it.
        data.gameObject.SendMessage("OnValidate");
        foreach (CharaterMsg msg in data.charaterMsgs) {
            msg.headIcon = NewSprite("head " + msg.name);
            // The tests map a plate sprite to its portrait by replacing "plate" with "head", so
            // the two prefixes must stay paired.
            msg.panciImg = NewSprite("plate " + msg.name);
        }

        InputManager input = Make("InputManager").AddComponent<InputManager>();
        input.mobile = mobile;
        // Buttons starts hidden, and the tests expect it still hidden in keyboard mode after the
        // intro.
        input.buttons = Make("Buttons", null, false);
        AddPointerButton("Left", input.buttons.transform, input.LeftDown, input.LeftUp);
        AddPointerButton("Right", input.buttons.transform, input.RightDown, input.RightUp);
        AddPointerButton("Up", input.buttons.transform, input.UpDown, input.UpUp);
        AddPointerButton("Down", input.buttons.transform, input.DownDown, input.DownUp);

        Round round = Make("Round").AddComponent<Round>();
        round.lenthHalf = 4;
        round.high = 4;
        // The tests treat pancis[0] as the correct plate and pancis[1] as a wrong one after each
        // layout.
        round.pancis = new Panci[4];
        for (int i = 0; i < round.pancis.Length; i++) {
            Panci panci = Make("Plate", round.transform).AddComponent<Panci>();
            panci.round = round;
            panci.spriteRenderer = panci.gameObject.AddComponent<SpriteRenderer>();
            panci.pamu = AddSprite("Pamu", panci.transform, "pamu").gameObject;
            // Pamu starts hidden; the tests expect every plate's Pamu shown from round six.
            panci.pamu.SetActive(false);
            // The physics here counts an overlap when centres are closer than the sum of the
            // radii. For the player and a plate that is 0.3 + 0.2 = 0.5, so a dog placed on a
            // plate's centre touches it, while plates kept more than 1.2 apart never touch each
            // other.
            panci.gameObject.AddComponent<Collider2D>().radius = 0.2f;
            round.pancis[i] = panci;
        }
        round.ppp = AddSprite("ppp", null, "plate").gameObject;
        round.ppp.SetActive(false);

        Player player = Make("Player").AddComponent<Player>();
        player.gameObject.tag = "Player";
        player.myrigid = player.gameObject.AddComponent<Rigidbody2D>();
        player.gameObject.AddComponent<Collider2D>().radius = 0.3f;
        player.dog = AddSprite("Dog", player.transform, "dog").transform;
        // Head starts hidden; the tests expect it shown once round one is laid out.
        player.headImage = Make("Head", player.transform, false);
        player.headIcon = player.headImage.AddComponent<Image>();
        // Empty text keeps Bonus off the screen until a pick sets it, for example to "+2".
        player._Text = AddText("Bonus", player.transform, "");
        player._Text.gameObject.AddComponent<Animator>();
        player.speedX = 2;
        player.speedY = 1;
        player.inputManager = input;

        GameManager manager = Make("GameManager").AddComponent<GameManager>();
        GameObject camera = Make("Camera");
        manager.camera1 = camera.AddComponent<Animator>();
        // Once the "camera" state has played for one second, Finish is sent to the Camera object's
        // behaviours, and CameraEvent holds the manager for them. The tests wait 1.5 seconds after
        // Start for round one and find nothing laid out at 0.9.
        manager.camera1.AddEvent("camera", 1, "Finish");
        camera.AddComponent<CameraEvent>().gameManager = manager;
        manager.person = Make("Person").AddComponent<Animator>();

        UISetting ui = Make("UI").AddComponent<UISetting>();
        ui._Text = AddText("Time", ui.transform, "10");
        ui._Text.gameObject.SetActive(false);
        ui.score = Make("Score", ui.transform, false);
        ui._Score = AddText("Points", ui.score.transform, "0");
        ui.finishPanel = Make("FinishPanel", ui.transform, false);
        ui.panelScore = AddText("FinalScore", ui.finishPanel.transform, "");
        ui.panelCard = Make("Card", ui.finishPanel.transform).AddComponent<Image>();
        ui.panelName = AddText("Rank", ui.finishPanel.transform, "");
        // Names and card sprites pair by index, top tier first. The tests give scores 90, 60, 30
        // and 29 to tiers 0 to 3 in turn.
        ui.names = new[] { "Master", "Expert", "Fan", "Newcomer" };
        ui.sprites = new[] { NewSprite("card master"), NewSprite("card expert"), NewSprite("card fan"), NewSprite("card newcomer") };
        // Reset stays hidden until the game ends; the tests show its click reloading the scene.
        ui.reset_button = AddButton("Reset", ui.transform, manager.GameReset).gameObject;
        ui.reset_button.SetActive(false);
        ui.button_Start = AddButton("Start", ui.transform, manager.StartButton);
        AddButton("Quit", ui.transform, manager.GameQuit);

        // Cross references are set only after every object they point to exists.
        manager.player = player;
        manager.round = round;
        manager.setting = ui;
        manager.music = music;
        round.player = player;
        round.inputManager = input;
        round.dataPanci = data;
        round.music = music;
        round.uiSetting = ui;

        // The codex: one page per character, each linked to the character's portrait.
        PanelControlSciFiSurvival codex = Make("Codex").AddComponent<PanelControlSciFiSurvival>();
        // Title must stay the first TMP_Text under Codex: the tests find it with
        // GetComponentInChildren, which searches depth first.
        AddText("Title", codex.transform, "");
        Transform pages = Make("Pages", codex.transform).transform;
        Transform portraits = Make("Portraits", codex.transform).transform;
        // Entry 0 gets no page, so pages run from 1. Each portrait starts hidden, and the tests
        // expect only the current page's portrait to be the one active Image.
        for (int i = 1; i < data.charaterMsgs.Length; i++) {
            PanelSciFiSurvival page = Make(i + "_" + data.charaterMsgs[i].name, pages).AddComponent<PanelSciFiSurvival>();
            GameObject portrait = Make("Portrait", portraits, false);
            portrait.AddComponent<Image>().sprite = data.charaterMsgs[i].headIcon;
            SetField(page, "otherPanels", new[] { portrait });
        }
        SetField(codex, "panelTransform", pages);
        // Prev and Next get no listener here; the codex receives them only through its fields.
        SetField(codex, "buttonPrev", AddButton("Prev", codex.transform, null));
        SetField(codex, "buttonNext", AddButton("Next", codex.transform, null));
    }

    /// <summary>
    /// Sets a [SerializeField] private field, as Unity's scene loader does.
    /// </summary>
    private static void SetField(object target, string field, object value)
    {
        // GetField returns null for a name that is missing, renamed or declared private on a base
        // type. SetValue then throws, so the build stops at that field.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject gameObject = new GameObject(name);
        // The parent is set before the active flag, since activeInHierarchy reads the parent.
        gameObject.transform.SetParent(parent);
        gameObject.SetActive(active);
        return gameObject;
    }

    private static Sprite NewSprite(string name)
    {
        // Sprites and clips carry only a name, which the screen lines and the tests read.
        return new Sprite { name = name };
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    private static SpriteRenderer AddSprite(string name, Transform parent, string sprite)
    {
        SpriteRenderer renderer = Make(name, parent).AddComponent<SpriteRenderer>();
        renderer.sprite = NewSprite(sprite);
        return renderer;
    }

    private static TMP_Text AddText(string name, Transform parent, string text)
    {
        TMP_Text label = Make(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static Button AddButton(string name, Transform parent, Action onClick)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        // A null onClick leaves the button with no listener.
        if (onClick != null) {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    private static void AddPointerButton(string name, Transform parent, Action down, Action up)
    {
        // The Button has no click listener, so "click Left" does nothing; only its PointerEvents
        // moves the dog.
        PointerEvents events = AddButton(name, parent, null).gameObject.AddComponent<PointerEvents>();
        events.down = down;
        events.up = up;
    }
}
