/*
 * Builds a letter board in code out of GameObjects and components, then plays level 2 on it step
 * by step, printing the state after each step. BuildScene makes the controller, grid, background,
 * rows and the inactive prefab objects and wires their references. LoadLevel fills the buttons
 * list from LevelDataMgr's level, placing each tile at its grid position and adding it to the
 * rows. Board, ButtonOf and Run all read that buttons list. LoadLevel needs BuildScene to have run
 * first, because it uses the prefab, background, rows and controller that BuildScene sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeRix.Utils;
using SelbeRix.Word;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The letter board. The host builds what the scene and prefabs would hold: a GameController with
/// its grid, the background with its tile prefab, the rows, a CharButton prefab with its children,
/// the coin prefabs; sprites are blank placeholders.
/// </summary>
public class BoardExample
{
    public GameController gameController;
    public CellBgController3 background;
    public CellRows rows;
    public GameObject charButtonPrefab;
    public List<CharButton> buttons = new List<CharButton>();

    /// <summary>
    /// Makes a named child with worldPositionStays false and returns its T. GetComponent is tried
    /// first because every GameObject already has a Transform, so Child&lt;Transform&gt; returns
    /// that one rather than adding a second.
    /// </summary>
    static T Child<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>
    /// The template is left inactive, so it is kept out of the running scene and only serves as the
    /// source for Instantiate.
    /// </summary>
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static BoardExample BuildScene()
    {
        var scene = new BoardExample();
        var board = new GameObject("Board");
        scene.gameController = board.AddComponent<GameController>();
        // The grid sits on the same Board object; LoadLevel asks it for each tile's local
        // position.
        scene.gameController.basicGrid = board.AddComponent<BasicGrid>();

        var bgPrefab = Prefab("CellBg");
        bgPrefab.AddComponent<CellBgItem3>();
        // One Image child for each of the nine background pieces, named as listed.
        foreach (string piece in new[] { "Full", "Top", "Btm", "Left", "Right", "TopLeft", "TopRight", "BtmLeft", "BtmRight" })
            Child<Image>(bgPrefab.transform, piece);
        scene.background = board.AddComponent<CellBgController3>();
        scene.background.prefab = bgPrefab;
        // Run later finds the generated background tiles as children of this layer.
        scene.background.bgLayer = Child<Transform>(board.transform, "BgLayer");
        scene.background.gameController = scene.gameController;
        scene.rows = Child<CellRows>(board.transform, "Rows");

        var prefab = Prefab("CharButton");
        prefab.AddComponent<RectTransform>();
        var button = prefab.AddComponent<CharButton>();
        button.imageShadow = Child<Image>(prefab.transform, "Shadow");
        button.imageShadowDark = Child<Image>(prefab.transform, "ShadowDark");
        button.imageShadowLight = Child<Image>(prefab.transform, "ShadowLight");
        button.content = new GameObject("Content");
        button.content.transform.SetParent(prefab.transform, false);
        button.cgContent = button.content.AddComponent<CanvasGroup>();
        button.bottomImage = Child<Image>(button.content.transform, "Bottom");
        button.hintImage = Child<Image>(button.content.transform, "Hint");
        button.coverImage = Child<Image>(button.content.transform, "Cover");
        // textChar is a non-public instance field, so it is set by reflection; if no such field
        // exists, GetField returns null and the SetValue call throws.
        typeof(CharButton).GetField("textChar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(button, Child<Text>(button.content.transform, "Text"));
        button.rewardLayer = Child<Transform>(prefab.transform, "Reward");
        button.effectLayer = Child<Transform>(prefab.transform, "Effect");
        button.triggerArea = Child<BasicEventTrigger>(prefab.transform, "Trigger");
        button.connectArrow = Child<Image>(prefab.transform, "Arrow");
        scene.charButtonPrefab = prefab;

        var coin = Prefab("NormalCoinItem");
        coin.AddComponent<NormalCoinItem>();
        var star = Prefab("PuzzleStarItem");
        star.AddComponent<PuzzleStarItem>();
        // Assigns a new list, replacing whatever item prefabs PrefabMgr held before.
        PrefabMgr.Instance.itemPrefabs = new List<GameObject> { coin, star };
        return scene;
    }

    /// <summary>
    /// Loads the level into LevelDataMgr, builds its background from the full cells and one tile a
    /// letter, laid in the rows.
    /// </summary>
    public LevelData LoadLevel(int levelId)
    {
        // DestroyImmediate removes the old tiles from the hierarchy within this call, before the
        // new level's tiles are made.
        foreach (CharButton b in buttons)
            UnityEngine.Object.DestroyImmediate(b.gameObject);
        buttons.Clear();
        CharButton.ResetGlobalColorIndex();
        LevelData level = LevelDataMgr.Instance.LoadLevel(levelId);
        // The array is indexed [y, x] and sized MapY by MapX. Each cell with content is set to 1,
        // and the rest stay 0. For a 4 wide, 3 high level the array is int[3,4], and content at X
        // 2, Y 1 sets map[1,2].
        int[,] map = new int[level.MapY, level.MapX];
        foreach (ContentInfo c in level.Maps)
            map[c.Y, c.X] = 1;
        // The background is generated from the 0/1 map before any letter tile exists.
        background.GenerateByMapArr(map);
        foreach (ContentInfo c in level.Maps)
        {
            var b = UnityEngine.Object.Instantiate(charButtonPrefab).GetComponent<CharButton>();
            // Init runs before the id and coordinate are set.
            b.IRecycledInit();
            b.InitWithButtonID(c.id);
            b.real_coordinate = new Vec2(c.X, c.Y);
            // The parent is set before the position, because the grid position is applied as a
            // local position inside the GameController.
            b.transform.SetParent(gameController.transform, false);
            b.transform.localPosition = gameController.basicGrid.GetCell3DPosition(b.real_coordinate, true);
            rows.AddCell(b);
            buttons.Add(b);
        }
        Engine.Step();
        return level;
    }

    /// <summary>
    /// Matches tiles by ButtonID against the content's id. Returns null when no tile has that id.
    /// </summary>
    public CharButton ButtonOf(ContentInfo content)
    {
        return buttons.Find(b => b.ButtonID == content.id);
    }

    /// <summary>
    /// Reads rows from the top, y = MapY-1, down to 0, and joins them with '/'. Each cell is the
    /// first character of an active tile at that coordinate, or '.' when there is none or it is
    /// hidden. A 4x3 level gives three groups of four characters.
    /// </summary>
    public string Board(LevelData level)
    {
        var lines = new List<string>();
        for (int y = level.MapY - 1; y >= 0; y--)
            lines.Add(new string(Enumerable.Range(0, level.MapX).Select(x =>
                buttons.Find(b => b.gameObject.activeSelf && b.real_coordinate.x == x && b.real_coordinate.y == y)?.character[0] ?? '.').ToArray()));
        return string.Join("/", lines);
    }

    static string Tile(CharButton b)
    {
        // Prints character:state and adds " word N" only when ColorIndex is 0 or more; a negative
        // index adds nothing.
        return b.character + ":" + b.state + (b.ColorIndex >= 0 ? " word " + b.ColorIndex : "");
    }

    public static void Run()
    {
        var scene = BuildScene();
        // The mode is set before the level loads, and the reward step below is printed as the
        // Arcade case.
        GameApp.Mode = GameMode.Arcade;
        LevelData level = scene.LoadLevel(2);

        Console.WriteLine("== 20. board background");
        var items = scene.background.bgLayer;
        // First throws if no background tile has info x 4 and y 3.
        var cornerCell = Enumerable.Range(0, items.childCount).Select(i => items.GetChild(i).GetComponent<CellBgItem3>()).First(i => i.info.x == 4 && i.info.y == 3);
        Console.WriteLine("level 2 (4x3, one cell empty): " + items.childCount + " background tiles, full " + Enumerable.Range(0, items.childCount).Count(i => items.GetChild(i).GetComponent<CellBgItem3>().info.isFull)
            + "; the empty cell: top-left " + cornerCell.info.topLeft + ", left " + cornerCell.info.hasLeft + ", bottom " + cornerCell.info.hasBtm + ", at " + cornerCell.transform.localPosition);

        Console.WriteLine("== 21. letter tiles, 22. rows");
        Console.WriteLine("board: " + scene.Board(level));
        Console.WriteLine("tiles: " + string.Join(", ", scene.buttons.Select(Tile)));
        Console.WriteLine("row of the tile at y 2: " + scene.buttons.Last().transform.parent.GetSiblingIndex() + " of " + scene.rows.transform.childCount + ", world position " + scene.buttons.Last().transform.position);
        // Every tile is readied first, so the alpha printed next is the value before the message.
        scene.buttons.ForEach(b => b.ReadyForDropDown());
        Console.WriteLine("first letter bottom before the drop: alpha " + scene.buttons[0].bottomImage.color.a);
        // Goes through MessageEventMgr, so only observers listing "msg_levelinitdropover" receive
        // it; the alpha is read again after Engine.Run for comparison.
        MessageEventMgr.Instance.SendMessageEvent("msg_levelinitdropover");
        Engine.Run(0.6f);
        Console.WriteLine("after msg_levelinitdropover: alpha " + scene.buttons[0].bottomImage.color.a);

        // Takes the first chain that Hint returns; indexing throws if it returns none.
        ContentInfo[] hint = level.Hint()[0];
        foreach (ContentInfo c in hint)
            scene.ButtonOf(c).OnHinted();
        Console.WriteLine("hinted: " + string.Join(", ", hint.Select(c => Tile(scene.ButtonOf(c)))));
        CharButton last = null;
        foreach (ContentInfo c in hint)
        {
            CharButton b = scene.ButtonOf(c);
            // Every tile in the chain is pressed with the first tile's ColorIndex, so the word
            // shares one colour. From the second tile on, ShowConnectFrom links each tile to the
            // one before, so a chain of 4 tiles makes 3 links. last ends on the final tile, whose
            // lift and arrow are printed.
            b.OnEffectivePress(scene.ButtonOf(hint[0]).ColorIndex);
            if (last != null)
                b.ShowConnectFrom(last);
            last = b;
        }
        Engine.Run(0.3f);
        Console.WriteLine("pressed: " + string.Join(", ", hint.Select(c => Tile(scene.ButtonOf(c)))) + "; lifted " + last.content.transform.localPosition.y
            + ", arrow at " + last.connectArrow.transform.position + " turned " + last.connectArrow.transform.eulerAngles.z);

        // The level data is changed by UseKey, and the tiles are tweened separately; the printed
        // line shows whether each tile ended shown or hidden.
        bool used = level.UseKey(hint.Select(c => new TileInfo { X = c.X, Y = c.Y }).ToArray());
        foreach (ContentInfo c in hint)
            scene.ButtonOf(c).OnEliminateTween();
        Engine.Run(0.3f);
        Console.WriteLine("UseKey " + used + ", eliminated: " + string.Join(", ", hint.Select(c => Tile(scene.ButtonOf(c)) + (scene.ButtonOf(c).gameObject.activeSelf ? " shown" : " hidden"))));
        Console.WriteLine("board: " + scene.Board(level));

        // First throws if every tile is inactive.
        CharButton tile = scene.buttons.First(b => b.gameObject.activeSelf);
        tile.SetReward(true);
        Console.WriteLine("reward in Arcade: " + tile.rewardLayer.GetChild(0).name);
        tile.Shake();
        Engine.Run(0.7f);
        Console.WriteLine("shaken, content rotation " + tile.content.transform.localEulerAngles.z);
        // Drops the tile in from 800 units above to where it already is, with no delay.
        tile.TweenOnInit(new Vector3(0, 800, 0), tile.transform.localPosition, 0f, true);
        Engine.Run(0.6f);
        Console.WriteLine("dropped in, sound " + string.Join(",", AudioUtils.Played.Take(1)));
        // Destroying the Board object also takes its children, the tiles parented to the
        // controller among them; the prefab objects are separate roots and stay.
        UnityEngine.Object.DestroyImmediate(scene.gameController.gameObject);
    }
}
