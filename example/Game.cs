// The start: plays Unity's part. It keeps the two assets across scenes, builds each scene from
// code when SceneManager loads it (in place of the scene files), runs the frames and feeds them
// the input typed on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Shared by every scene that Build makes: the fader, the level select feeder and the HUD all
    /// get this same instance, so a value set in one scene is read in the next.
    /// </summary>
    public static LevelData levelData;

    /// <summary>
    /// One flags object, written by the rope check and by EndZone and read by UpdateInfo, kept
    /// across scene loads.
    /// </summary>
    public static WinConditionsSO winConditions;

    /// <summary>
    /// Makes the assets and loads "MainMenu".
    /// </summary>
    public static void Start()
    {
        // Level2 has an empty message, and the tests check that it shows no bubble.
        levelData = new LevelData
        {
            SceneData = new[]
            {
                Level("Level1", "Meadow", "Pull the rope taut into the end zone."),
                Level("Level2", "Hill", ""),
                Level("Level3", "Creek", "Mind the knots."),
            }
        };
        // A new asset on each Start, so flags left from an earlier run are dropped.
        winConditions = new WinConditionsSO();
        // SceneManager.LoadScene only records a name. Host calls this at the end of the frame to
        // make the objects.
        Host.BuildScene = Build;
        // Host is static, so a quit from an earlier run would otherwise stop the loops at once.
        Host.quitRequested = false;
        // The menu is built only at the end of the first frame, so Play must run before anything
        // can be found.
        SceneManager.LoadScene("MainMenu");
        Play("");
    }

    static SceneData Level(string sceneName, string visualName, string message)
    {
        // The icon sprite is named after the scene, e.g. "Level1Icon", which Describe prints.
        return new SceneData { SceneName = sceneName, SceneIcon = new Sprite { name = sceneName + "Icon" }, SceneVisualName = visualName, SceneMessage = message };
    }

    /// <summary>
    /// Presses the names on the line (Submit, Horizontal=-1, …) for one frame, or with "rope x,y,z …"
    /// sets the rope's particles, then runs about two seconds of frames.
    /// </summary>
    public static void Play(string line)
    {
        // Empty entries are dropped, so an empty line presses nothing and only runs frames.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var input = new Dictionary<string, float>();
        if (words.FirstOrDefault() == "rope")
        {
            // Works only in a level, the one kind of scene with an active "Rope".
            GameObject.Find("Rope").GetComponent<Obi.ObiRope>().positions = words.Skip(1).Select(Vector).ToArray();
        }
        else
        {
            foreach (var word in words)
            {
                var parts = word.Split('=');
                // A bare name reads as 1, and "Horizontal=-1" as -1. When a name repeats, the last
                // value wins. The invariant culture makes "0.5" parse the same in every locale.
                input[parts[0]] = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1;
            }
        }
        // The input lasts one frame and the next frame is empty, so a button gives one down and
        // then one up. 100 frames at 0.02 s are two seconds, cut short if the game quits.
        Host.RunFrame(input);
        for (int i = 0; i < 100 && !Host.quitRequested; i++)
        {
            Host.RunFrame(new Dictionary<string, float>());
        }
    }

    static Vector3 Vector(string text)
    {
        // "1.5,0,0" gives (1.5, 0, 0). Fewer than three numbers throws.
        var v = text.Split(',').Select(t => float.Parse(t, CultureInfo.InvariantCulture)).ToArray();
        return new Vector3(v[0], v[1], v[2]);
    }

    /// <summary>
    /// What a player would see: the scene, and each active object with its text, alpha and position.
    /// </summary>
    public static string Describe()
    {
        var text = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Describe(root.transform, "  ", text);
        }
        return text.ToString();
    }

    static void Describe(Transform transform, string indent, StringBuilder text)
    {
        var gameObject = transform.gameObject;
        // An inactive object is skipped with its whole subtree, so hidden prefabs and indicators
        // are left out.
        if (!gameObject.activeSelf)
        {
            return;
        }
        var line = indent + gameObject.name;
        var label = gameObject.GetComponent<Text>();
        var image = gameObject.GetComponent<Image>();
        var group = gameObject.GetComponent<CanvasGroup>();
        var p = transform.localPosition;
        if (label != null) line += " \"" + label.text + "\"";
        // TrimEnd drops the trailing space left when the image has no sprite.
        if (image != null) line += FormattableString.Invariant($" alpha {image.color.a:0.00} {image.sprite?.name}").TrimEnd();
        if (group != null) line += FormattableString.Invariant($" alpha {group.alpha:0.00}");
        // Only objects away from the origin get a position, e.g. the end zone's "at 13.5,0,0".
        if (p.magnitude > 0) line += FormattableString.Invariant($" at {p.x:0.##},{p.y:0.##},{p.z:0.##}");
        text.Append(line + "\n");
        foreach (Transform child in transform)
        {
            Describe(child, indent + "  ", text);
        }
    }

    static void Build(string sceneName)
    {
        // -1 when the name is not a level, as with "MainMenu", which then gets the menu.
        int level = Array.FindIndex(levelData.SceneData, s => s.SceneName == sceneName);
        GameObject bubble = null;
        if (level >= 0)
        {
            bubble = new GameObject("Bubble");
            Child(bubble, "TextBubbleMessage").AddComponent<Text>();
        }
        // Every scene gets the fader, starting fully black. Its Image is added first, because the
        // inner Add runs before FadeManager.
        var fader = new GameObject("Fader");
        Add<FadeManager>(fader, "_fader", Add<Image>(fader, "color", new Color(0, 0, 0, 1)), "_fadeInTime", 0.5f,
            "_fadeOutTime", 0.5f, "_sceneData", levelData, "_bubbleMessage", bubble, "_bubbleShowTime", 1.5f);
        if (level >= 0)
        {
            BuildLevel(level);
        }
        else
        {
            BuildMainMenu();
        }
    }

    static void BuildMainMenu()
    {
        var mainPanel = new GameObject("MainMenuPanel");
        var levelPanel = new GameObject("LevelSelectPanel");
        var menu = Add<MenuController>(new GameObject("Menu"), "_mainMenuContainer", mainPanel,
            "_levelSelectContainer", levelPanel, "_fadeInDurection", 0.3f, "_fadeOutDuration", 0.3f);
        mainPanel.AddComponent<CanvasGroup>();
        Add<MainMenuController>(mainPanel, "_startGameButton", Button(mainPanel, "Start"),
            "_quitGameButton", Button(mainPanel, "Quit"), "_menuController", menu);

        // Prefabs sit under an inactive object, so that they neither run nor are found.
        var prefabs = Hidden(new GameObject("Prefabs"));
        var item = Child(prefabs, "LevelItem");
        var icon = Child(item, "Icon", typeof(RectTransform));
        // The icon is made with a RectTransform so that it has a size to set.
        icon.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
        Add<LevelSelectItemController>(item, "_icon", icon.AddComponent<Image>(),
            "_text", Child(item, "Name").AddComponent<Text>(), "_highlight", Hidden(Child(item, "Highlight")));

        levelPanel.AddComponent<CanvasGroup>();
        Add<LevelSelectFeeder>(levelPanel, "_levelData", levelData, "_levelSelectContainer", Child(levelPanel, "Container").transform,
            "_selectionItemPrefab", item, "_itemSpacing", 20f, "_transitionSpeed", 4f, "_menuController", menu);
        // Hidden only after its components exist, so their Awake waits until the menu shows the
        // panel. Scene loading awakens only active behaviours.
        levelPanel.SetActive(false);
    }

    static MenuButtonController Button(GameObject panel, string name)
    {
        // E.g. "StartButton" with a child "StartHighlight", the names the tests look for.
        var button = Child(panel, name + "Button");
        return Add<MenuButtonController>(button, "_highlight", Child(button, name + "Highlight"));
    }

    /// <summary>
    /// The rope lies straight along x from inside the safe zone; the end zone waits past its end.
    /// The first level checks it with RopeTension, the second with RopeTensionOpt.
    /// </summary>
    static void BuildLevel(int level)
    {
        var ropeObject = new GameObject("Rope");
        // Ten particles one unit apart from x 0 to 9, with a rest length of 9, the straight
        // length.
        var rope = Add<Obi.ObiRope>(ropeObject, "positions", Enumerable.Range(0, 10).Select(i => new Vector3(i, 0, 0)).ToArray(), "RestLength", 9f);
        // A box of size 2 at the origin covers x -1 to 1, so the first two particles start inside
        // it.
        var safeZone = Add<BoxCollider>(new GameObject("SafeZone"), "size", new Vector3(2, 2, 2));
        var checks = new object[] { "obiRope", rope, "safeZone", safeZone, "winConditions", winConditions };
        // Index 1 is Level2. Level1 and Level3 get RopeTension.
        if (level == 1)
        {
            Add<RopeTensionOpt>(ropeObject, checks);
        }
        else
        {
            Add<RopeTension>(ropeObject, checks);
        }
        var endZone = new GameObject("EndZone");
        // Size 3 at x 13.5 spans x 12 to 15, past the straight rope's end at 9.
        endZone.transform.localPosition = new Vector3(13.5f, 0, 0);
        Add<EndZone>(endZone, "obiRope", rope, "endZone", Add<BoxCollider>(endZone, "size", new Vector3(3, 2, 2)), "winConditions", winConditions);

        var hud = new GameObject("Hud");
        // Yields each name followed by its hidden child, the name/value pairs that Add expects.
        var indicators = new[] { "isTight", "inTHeZone", "broke", "overlaping", "losing", "youWin" }.SelectMany(n => new object[] { n, Hidden(Child(hud, n)) });
        // "mainMenu" is given the scene name as a string.
        Add<UpdateInfo>(hud, indicators.Concat(new object[] { "winningConditions", winConditions, "levelData", levelData, "mainMenu", "MainMenu" }).ToArray());

        var prefabs = Hidden(new GameObject("Prefabs"));
        // A 3 by 2 floor with three hidden grass prefabs. The tests find six patches spaced by the
        // scale of 2.
        Add<GrassGenerator>(new GameObject("Floor"), "_floorSize", new Vector2(3, 2),
            "_grassPrefabs", Enumerable.Range(1, 3).Select(i => Child(prefabs, "Grass" + i)).ToArray(), "_scale", 2f);
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var child = new GameObject(name, components);
        child.transform.parent = parent.transform;
        return child;
    }

    static GameObject Hidden(GameObject gameObject)
    {
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// Adds the component and sets its fields, private ones too, as Unity's serializer would.
    /// </summary>
    static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
    {
        var component = gameObject.AddComponent<T>();
        // Pairs of name and value. A name that is not a field of T, or a private one declared on a
        // base class, makes GetField return null, and SetValue then throws.
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }
}
