// The start: a console host that builds the game's scenes in code, as the scene files would hold
// them, and plays them on the engine stand-in from commands typed on standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static System.FormattableString;

public static class Game
{
    /// <summary>
    /// The player object goes on this layer and its own ray mask leaves this layer out, so the
    /// player's ray cast never stops at the player's own box.
    /// </summary>
    const int PlayerLayer = 8;

    public static void Main()
    {
        // Scene 0 is the menu; each typed line then runs one command until standard input ends and
        // ReadLine gives null.
        Begin(0);
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Command(line));
    }

    /// <summary>
    /// Starts afresh at the given scene, as the program does at the menu.
    /// </summary>
    public static void Begin(int scene)
    {
        // The builder has to be set before Start, because Start builds the scene through it
        // straight away.
        Engine.build = Build;
        Engine.Start(scene);
    }

    /// <summary>
    /// Plays one command, such as "Z", "left 2" or "wait 0.5", and returns the line printed after it.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // An empty or blank line counts as "wait", so it still runs frames.
        string key = words.Length > 0 ? words[0] : "wait";
        // "Nine+Esc" presses two buttons at once, Z, A and D press one each, and every other word
        // presses none.
        string[] buttons = key == "Nine+Esc" ? new[] { "Nine", "Esc" } : new[] { "Z", "A", "D" }.Contains(key) ? new[] { key } : new string[0];
        (string axis, float value) = key switch
        {
            "left" => ("Horizontal", -1f),
            "right" => ("Horizontal", 1f),
            "up" => ("Vertical", 1f),
            "down" => ("Vertical", -1f),
            _ => (null, 0f),
        };
        // A word that is neither a button, an arrow nor "wait" runs no frames at all and gets the
        // key list back.
        if (buttons.Length == 0 && axis == null && key != "wait")
            return "keys: Z, A, D, Nine+Esc, left, right, up, down or wait, each with seconds after it";
        // Missing or unreadable seconds mean one second; the invariant culture makes "0.5" parse
        // with a dot on any machine.
        if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            seconds = 1;
        if (axis != null)
            Input.SetAxis(axis, value);
        // Frames are the seconds over Time.deltaTime, rounded: "wait 0.5" gives 0.5 / 0.02 = 25
        // frames. The frame == 0 test makes even "Z 0.001" run one frame.
        for (int frame = 0; frame == 0 || frame < Math.Round(seconds / Time.deltaTime); frame++)
        {
            // A button is held only on the first frame and let go from the second, so each command
            // is one tap: GetButtonDown fires once however long the command waits.
            foreach (string b in buttons)
                Input.Hold(b, frame == 0);
            Engine.Frame();
        }
        // This release matters when only one frame ran; the loop lets go of buttons only from the
        // second frame.
        foreach (string b in buttons)
            Input.Hold(b, false);
        // Only the raw axis goes back to 0 here; the smoothed GetAxis value eases toward it over
        // later frames.
        if (axis != null)
            Input.SetAxis(axis, 0);
        return Status();
    }

    static string Status()
    {
        // With no active Player object, as on the menu and end screens, the status is the scene
        // number alone.
        string line = "scene " + SceneManager.GetActiveScene().buildIndex;
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
            return line;
        Player_Control control = player.GetComponent<Player_Control>();
        Vector3 p = player.transform.position;
        // Invariant keeps a dot as the decimal mark; the compass reading is the hand's z angle,
        // from 0 to 360.
        line += Invariant($" | player ({p.x:0.00}, {p.y:0.00}, {p.z:0.00}) | compass {control.compass_hand.transform.eulerAngles.z:0.0}");
        // Line breaks in the dialogue are printed as " / " so that the status stays on one line.
        return control.dialogueBox.activeSelf ? line + " | \"" + control.dialogueText.text.Replace("\n", " / ") + "\"" : line;
    }

    /// <summary>
    /// Builds scene i: 0 the menu, 1 to 8 the rooms, 9 the end screen.
    /// </summary>
    public static void Build(int scene)
    {
        Console.WriteLine("loaded scene " + scene);
        if (scene == 0)
        {
            GameObject menu = new GameObject("Menu");
            menu.AddComponent<MainMenuController>().screenFade = menu.AddComponent<Image>();
            return;
        }
        if (scene == 9)
        {
            GameObject end = new GameObject("End");
            end.AddComponent<EndScreenController>().screenFade = end.AddComponent<Image>();
            return;
        }
        RetainedInformation rinfo;
        if (scene == 1)
        {
            GameObject retained = Make("RetainedObject", "RetainedObject", Vector3.zero);
            rinfo = retained.AddComponent<RetainedInformation>();
            // The player prefab is made once, with the retained object, and later rooms copy it
            // from there.
            rinfo.player = Prefab();
            rinfo.music = retained.AddComponent<AudioSource>();
            // Music starts with the game and plays on the retained object across rooms.
            rinfo.music.Play();
        }
        else
            rinfo = GameObject.FindGameObjectWithTag("RetainedObject").GetComponent<RetainedInformation>();
        // Each room stands around the point where the player spawns; what it holds is in front.
        Vector3 spawn = new Vector3(rinfo.spawnPlrX, rinfo.spawnPlrY, rinfo.spawnPlrZ), front = spawn + Vector3.back * 0.5f;
        if (scene == 1)
        {
            // Only room 1 places a copy of the player here.
            UnityEngine.Object.Instantiate(rinfo.player, spawn, Quaternion.identity);
            Interactable<TextInteractable>(front, "Interactable", InteractionType.TXT).lines = new[]
            {
                "A and D turn the compass; each door leads where it points.",
                "Find the levers, start the machine, and take the key.",
            };
        }
        if (scene >= 2 && scene <= 5)
        {
            LeverController lever = Interactable<LeverController>(front, "Lever", InteractionType.LEVER);
            // Rooms 2 to 5 give switch numbers 0 to 3.
            lever.whichSwitch = scene - 2;
            // Each lever gets its own new Sprite, so a check can compare the renderer's sprite
            // against it by reference.
            lever.flippedSprite = new Sprite();
            lever.sound = lever.gameObject.AddComponent<AudioSource>();
            lever.gameObject.AddComponent<SpriteRenderer>();
        }
        if (scene == 6)
        {
            Interactable<MachineInteractable>(front, "Interactable", InteractionType.MACHINE);
            Make("BigDoor", "BigDoor", spawn + new Vector3(-0.5f, 0, 1)).AddComponent<BigDoor_Controller>();
            // The two big doors stand 0.5 either side of the spawn and 1 in front of it; only the
            // right one is flagged.
            Make("BigDoor", "BigDoor", spawn + new Vector3(0.5f, 0, 1)).AddComponent<BigDoor_Controller>().RightDoor = true;
        }
        if (scene == 7)
        {
            Interactable<Key_Controller>(front, "Key", InteractionType.KEY);
            GameObject face = Make("Face", "Untagged", spawn + Vector3.forward);
            Make("Eyes", "Eyes", face.transform.position, face.transform).AddComponent<Eyes_Controller>();
        }
        if (scene == 8)
        {
            GameObject exit = Make("Exit", "Exit_s", spawn);
            // The exit door is 2 to the left of the spawn, leads to scene 9 and loads that scene
            // directly.
            Door(Make("ExitDoor", "Door", spawn + Vector3.left * 2, exit.transform), 9).load_scene_directly = true;
            // Child 0 is the exit door just made, so the room begins with the exit door hidden.
            exit.transform.GetChild(0).gameObject.SetActive(false);
        }
        // Every room has a door 2 to the right of the spawn: in room 1 it has next_door 0 with
        // skip_mod set, and in the other rooms next_door 10.
        Door(Make("Door", "Door", spawn + Vector3.right * 2), scene == 1 ? 0 : 10).skip_mod = scene == 1;
        // The floor is a 40 × 1 × 40 box centred at y = -4.
        Box(Make("Ground", "Untagged", new Vector3(0, -4, 0)), new Vector3(40, 1, 40));
        // Made last, so that the room's levers have started when SceneControl restores them.
        GameObject manager = Make("SceneManager", "SceneManager", Vector3.zero);
        SceneControl control = manager.AddComponent<SceneControl>();
        control.screenFade = manager.AddComponent<Image>();
        control.incr = 0.04f;
    }

    /// <summary>
    /// The player prefab: an asset outside every scene, copied into the rooms.
    /// </summary>
    static GameObject Prefab()
    {
        GameObject player = Make("Player", "Player", Vector3.zero);
        player.layer = PlayerLayer;
        Box(player, new Vector3(0.5f, 0.5f, 0.5f));
        player.AddComponent<Animator>();
        Player_Control control = player.AddComponent<Player_Control>();
        // The mask keeps every layer except 8: ~(1 << 8) clears only bit 8.
        control.layerMask = ~(1 << PlayerLayer);
        control.dialogueSound = player.AddComponent<AudioSource>();
        control.compassSound = player.AddComponent<AudioSource>();
        control.stepSound = player.AddComponent<AudioSource>();
        control.dialogueBox = Make("DialogueBox", "Untagged", Vector3.zero, player.transform);
        control.dialogueText = control.dialogueBox.AddComponent<Text>();
        control.dialogueText.font = new Font();
        control.dialogueBox.AddComponent<FontFilter>();
        // The box starts hidden; Status prints dialogue only while the box is active.
        control.dialogueBox.SetActive(false);
        control.compass_hand = Make("CompassHand", "Untagged", Vector3.zero, player.transform).AddComponent<Image>();
        // The prefab and its children leave the object list, so tag searches and frames skip them;
        // copies made by Instantiate join it.
        Engine.Asset(player);
        return player;
    }

    /// <summary>
    /// A parent with Interactable and its script, and a child box that the player's ray meets.
    /// </summary>
    static T Interactable<T>(Vector3 position, string tag, InteractionType type) where T : Component, new()
    {
        GameObject o = Make(typeof(T).Name, tag, position);
        o.AddComponent<Interactable>().intr = type;
        // The child box carries the same tag as its parent, so a ray that hits the box reports an
        // object with that tag.
        Box(Make("Box", tag, position, o.transform), new Vector3(0.4f, 0.4f, 0.4f));
        return o.AddComponent<T>();
    }

    static Door_Controller Door(GameObject o, int next)
    {
        // A trigger box reports the player walking in through OnTriggerEnter.
        Box(o, new Vector3(1, 1, 1)).isTrigger = true;
        Door_Controller door = o.AddComponent<Door_Controller>();
        door.next_door = next;
        return door;
    }

    static GameObject Make(string name, string tag, Vector3 position, Transform parent = null)
    {
        GameObject o = new GameObject(name) { tag = tag };
        // The parent must be set before the position, because the position setter turns world
        // coordinates into an offset from the parent.
        o.transform.parent = parent;
        o.transform.position = position;
        return o;
    }

    static BoxCollider Box(GameObject o, Vector3 size)
    {
        BoxCollider box = o.AddComponent<BoxCollider>();
        // This replaces the default size of 1 × 1 × 1.
        box.size = size;
        return box;
    }
}
