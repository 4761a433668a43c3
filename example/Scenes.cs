// The scenes as the editor's scene files would hold them: objects, components, inspector fields and
// the listeners of buttons and controls. Build index 0 is the menu; 1 and 2 are the levels.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Objects passed through Engine.Prefab are taken out of the engine's scene roots, so Host's
/// listings and the engine's frames skip them and they serve only as templates for copies.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Builds the menu: one MenuManagerScript holds the panels, labels and prefabs, and the buttons
    /// under the Canvas call its methods.
    /// </summary>
    public static void Menu()
    {
        MainCamera(true);
        GameObject manager = Obj("MenuManager");
        MenuManagerScript menu = manager.AddComponent<MenuManagerScript>();
        // Quests() reads Quests.csv afresh for each scene built.
        manager.AddComponent<DataLoaderScript>().AssetQuests = Quests();
        menu.PrefabBackground = Background();

        // ButtonQuest is a prefab, so its children TextNumber, TextBestTime and ImageChecked are
        // out of the scene with it; Engine.Instantiate remaps references inside a copied
        // hierarchy, so each copy's script points at its own labels and image.
        GameObject buttonQuest = Engine.Prefab(Obj("ButtonQuest"));
        buttonQuest.AddComponent<Button>();
        ButtonQuestScript questScript = buttonQuest.AddComponent<ButtonQuestScript>();
        questScript.TextNumber = Label("TextNumber", buttonQuest);
        questScript.TextBestTime = Label("TextBestTime", buttonQuest);
        questScript.ImageChecked = Art(Obj("ImageChecked", buttonQuest), "checked");
        menu.PrefabButtonQuest = buttonQuest;

        GameObject canvas = Obj("Canvas");
        // The chained assignment stores the panel in the manager and keeps it in a local for the
        // buttons below.
        GameObject main = menu.PanelMain = Obj("PanelMain", canvas);
        Btn("Play", main, menu.GoToLevel);
        Btn("Quests", main, menu.GoQuests);
        Btn("Settings", main, menu.GoSettings);
        Btn("Inventory", main, menu.GoInventory);
        Btn("Help", main, menu.GoHelp);
        Btn("Quit", main, menu.Quit);
        Obj("Spinner", main).AddComponent<UIRotationScript>().RotationSpeed = 90;

        menu.PanelQuests = Obj("PanelQuests", canvas);
        menu.ParentQuestSelection = Obj("ParentQuestSelection", menu.PanelQuests);

        GameObject settings = menu.PanelSettings = Obj("PanelSettings", canvas);
        menu.ToggleSound = Obj("ToggleSound", settings).AddComponent<Toggle>();
        // Each change of the toggle's value is passed to SetSound as the new state.
        menu.ToggleSound.onValueChanged.AddListener(menu.SetSound);
        menu.TextAppVersion = Label("TextAppVersion", settings);
        Btn("Reset", settings, menu.GoReset);

        GameObject reset = menu.PanelConfirmationReset = Obj("PanelConfirmationReset", canvas);
        Btn("Yes", reset, menu.ResetGame);
        Btn("No", reset, menu.ShowMainPanel);

        GameObject inventory = menu.PanelInventory = Obj("PanelInventory", canvas);
        menu.TextCoins = Label("TextCoins", inventory);
        menu.TextWizardsUsed = Label("TextWizardsUsed", inventory);
        menu.TextGameProgress = Label("TextGameProgress", inventory);
        // Store.Buy runs the delivery only when Store.Paid is set, so by default BuyCoins only
        // prints "not paid"; once paid, BuyCoins is called with 1000.
        Btn("BuyCoins", inventory, () => Store.Buy("coin pack", () => menu.BuyCoins(1000)));
        // UnlockAll goes through the same Store.Buy check, so it runs only when Store.Paid is set.
        Btn("UnlockAll", inventory, () => Store.Buy("unlock all quests", menu.UnlockAll));

        menu.PanelHelp = Obj("PanelHelp", canvas);
        Label("TextHelp", menu.PanelHelp, "Walk from the start to the goal. Coins buy wizards, keys open doors, holes and traps end the run.");

        // Btn returns the Button, but the manager's fields hold GameObjects, hence the
        // .gameObject.
        menu.ButtonBack = Btn("Back", canvas, menu.ShowMainPanel).gameObject;
        menu.ButtonGetCoins = Btn("GetCoins", canvas, menu.GoInventory).gameObject;
        menu.ButtonRateUs = Btn("RateUs", canvas, menu.GoRateUs).gameObject;
    }

    /// <summary>
    /// Builds a level: the World object carries the level's scripts, the Canvas its panels, and
    /// Maze the playing field.
    /// </summary>
    public static void Level()
    {
        // false chooses the camera script's first aspect setting, the one the menu leaves off.
        MainCamera(false);
        GameObject worldObject = Obj("World");
        WorldScript world = worldObject.AddComponent<WorldScript>();
        // WorldScript, GameScript, DataLoaderScript and PlayerMovementScript all sit on the same
        // World object.
        GameScript game = worldObject.AddComponent<GameScript>();
        worldObject.AddComponent<DataLoaderScript>().AssetQuests = Quests();
        PlayerMovementScript move = worldObject.AddComponent<PlayerMovementScript>();
        game.PrefabBackground = Background();
        // The player is a prefab and stays out of the scene until a script copies it.
        game.PrefabPlayer = Player();
        game.GroundSpriteSheet = Sheet("ground");
        game.CornerSpriteSheet1 = Sheet("corner");
        game.WallSpriteSheet1 = Sheet("wall");
        // The three sound prefabs are bare objects with no components.
        world.WindSoundPrefab = Engine.Prefab(Obj("WindSound"));
        world.CoinSoundPrefab = Engine.Prefab(Obj("CoinSound"));
        world.KeySoundPrefab = Engine.Prefab(Obj("KeySound"));

        GameObject canvas = Obj("Canvas");
        world.PanelStart = Obj("PanelStart", canvas);
        Btn("Start", world.PanelStart, world.StartGame);

        GameObject info = world.PanelGameInfo = Obj("PanelGameInfo", canvas);
        world.TextGameTime = Label("TextGameTime", info);
        world.TextLevel = Label("TextLevel", info);
        world.TextCoins = Label("TextCoins", info);

        GameObject controls = world.PanelControls = Obj("PanelControls", canvas);
        // Each arrow control gets its own PlayerMovementScript method; Control sets the order in
        // which its listeners run.
        Control("Up", controls, move.MovePlayerUP, move);
        Control("Right", controls, move.MovePlayerRIGHT, move);
        Control("Down", controls, move.MovePlayerDOWN, move);
        Control("Left", controls, move.MovePlayerLEFT, move);

        world.PanelGeneralControls = Obj("PanelGeneralControls", canvas);
        // Menu and Inventory open their panels with true; Resume and Close below pass false.
        Btn("Menu", world.PanelGeneralControls, () => world.ShowMenu(true));
        Btn("Inventory", world.PanelGeneralControls, () => world.ShowInventory(true));

        world.PanelMenu = Obj("PanelMenu", canvas);
        Btn("Resume", world.PanelMenu, () => world.ShowMenu(false));
        Btn("Restart", world.PanelMenu, world.RestartGame);
        Btn("Quit", world.PanelMenu, world.Quit);

        GameObject inventory = world.PanelInventory = Obj("PanelInventory", canvas);
        // Each wizard button gets a cost and a count of units and hands its own ButtonWizardScript
        // to the buy method: Slow1 costs 50 for 5, Double3 600 for 20.
        world.ButtonWizardSlow1 = Wizard("Slow1", inventory, 50, 5, world.BuyWizardSlowMotion);
        world.ButtonWizardSlow2 = Wizard("Slow2", inventory, 100, 10, world.BuyWizardSlowMotion);
        world.ButtonWizardSlow3 = Wizard("Slow3", inventory, 200, 20, world.BuyWizardSlowMotion);
        world.ButtonWizardVisibility1 = Wizard("Visibility1", inventory, 50, 5, world.BuyWizardVisibility);
        world.ButtonWizardVisibility2 = Wizard("Visibility2", inventory, 100, 10, world.BuyWizardVisibility);
        world.ButtonWizardVisibility3 = Wizard("Visibility3", inventory, 200, 20, world.BuyWizardVisibility);
        world.ButtonWizardDouble1 = Wizard("Double1", inventory, 100, 5, world.BuyWizardDouble);
        world.ButtonWizardDouble2 = Wizard("Double2", inventory, 200, 10, world.BuyWizardDouble);
        world.ButtonWizardDouble3 = Wizard("Double3", inventory, 600, 20, world.BuyWizardDouble);
        Btn("Close", inventory, () => world.ShowInventory(false));

        world.PanelWizard = Obj("PanelWizard", canvas);
        world.TextWizardCountdown = Label("TextWizardCountdown", world.PanelWizard);

        world.PanelEnd = Obj("PanelEnd", canvas);
        Btn("Next", world.PanelEnd, world.GoNextQuest);
        Btn("Restart", world.PanelEnd, world.RestartGame);
        Btn("Quit", world.PanelEnd, world.Quit);

        world.PanelGameOver = Obj("PanelGameOver", canvas);
        Btn("Restart", world.PanelGameOver, world.RestartGame);
        Btn("Quit", world.PanelGameOver, world.Quit);

        world.PanelGameEnd = Obj("PanelGameEnd", canvas);
        Btn("Purchase", world.PanelGameEnd, world.ShowPurchase);
        Btn("Quit", world.PanelGameEnd, world.Quit);

        world.PanelPurchase = Obj("PanelPurchase", canvas);
        Btn("Quit", world.PanelPurchase, world.Quit);

        Maze();
    }

    /// <summary>
    /// StartTile at the origin. Up: a coin, the key, its door and block lock, the goal. Right: a
    /// Show zone with a hidden coin, a beamer pair. Down: a one-way gate, a hole. Left: the electric
    /// trap; left then up the saw, left then down the club. Right then up the fire gun, right then
    /// down the moving obstacle.
    /// </summary>
    static void Maze()
    {
        // All maze objects are scene roots placed in world units; a renderer built with a null
        // sprite name shows nothing.
        Art(Obj("StartTile"), "start");
        // Four ground tiles touch the start tile at (0,1), (1,0), (0,-1) and (-1,0); each has a
        // renderer without a sprite, and its Grid child is handed to its GroundTileScript.
        foreach (var (x, y) in new[] { (0f, 1f), (1f, 0f), (0f, -1f), (-1f, 0f) })
        {
            GameObject tile = Art(Obj("GroundTile", null, x, y), null);
            tile.AddComponent<GroundTileScript>().Grid = Art(Obj("Grid", tile), "grid");
        }
        // A wall at x -8 and at x 8, each with corners at y 10 and y -10, all with renderers but
        // no sprite.
        foreach (float x in new[] { -8f, 8f })
        {
            Art(Obj("Wall", null, x, 0), null).AddComponent<WallScript>();
            Art(Obj("Corner", null, x, 10), null).AddComponent<CornerScript>();
            Art(Obj("Corner", null, x, -10), null).AddComponent<CornerScript>();
        }

        // The way up runs from this coin at (0,2) through the key at (0,4) and the door at (0,6)
        // to the goal at (0,8).
        Coin("Coin1", 0, 2, 10);
        // The door is a solid 2×0.5 box, not a trigger; its key hole and door art are children
        // handed to DoorScript.
        GameObject door = Box(Obj("Door", null, 0, 6), 2, 0.5f, false);
        DoorScript doorScript = door.AddComponent<DoorScript>();
        doorScript.KeyHole = Art(Obj("KeyHole", door), "keyhole");
        doorScript.DoorObject = Art(Obj("DoorObject", door), "door");
        // The lock stands beside the door at (1.5,6) as a solid 1×1 box.
        GameObject blockLock = Box(Art(Obj("BlockLock", null, 1.5f, 6), "lock"), 1, 1, false);
        blockLock.AddComponent<BlockLockScript>();
        blockLock.AddComponent<DestroyScript>();
        GameObject key = Obj("Key", null, 0, 4);
        KeyScript keyScript = key.AddComponent<KeyScript>();
        keyScript.Door = door;
        keyScript.BlockLock = blockLock;
        Collectable(key, "key");
        // The goal carries the tag "Ziel" and a 1×1 trigger box, and no script.
        Box(Art(Obj("Goal", null, 0, 8, "Ziel"), "goal"), 1, 1, true);

        // The 3×3 trigger centred at (3,0) spans x 1.5 to 4.5 and y -1.5 to 1.5, so Coin2 at its
        // centre lies inside it.
        Box(Obj("ShowZone", null, 3, 0, "Show"), 3, 3, true);
        Coin("Coin2", 3, 0, 20);
        // The beamers at (6,0) and (6,-6) are 0.4 trigger circles, each set as the other's target.
        GameObject beamerA = Circle(Art(Obj("BeamerA", null, 6, 0), "beamer"), 0.4f, true);
        GameObject beamerB = Circle(Art(Obj("BeamerB", null, 6, -6), "beamer"), 0.4f, true);
        beamerA.AddComponent<BeamerScript>().Target = beamerB;
        beamerB.AddComponent<BeamerScript>().Target = beamerA;

        // The gate is a 2×1 trigger at (0,-2); its child GateCollider, a solid 2×0.2 box, is
        // passed to OnewayScript as ObjectCollider.
        GameObject gate = Box(Obj("Oneway", null, 0, -2), 2, 1, true);
        gate.AddComponent<OnewayScript>().ObjectCollider = Box(Art(Obj("GateCollider", gate), "gate"), 2, 0.2f, false);
        // The hole at (0,-5) is tagged "Hole", and the harmful parts of the traps below carry the
        // same tag.
        Circle(Art(Obj("Hole", null, 0, -5, "Hole"), "hole"), 0.4f, true);

        GameObject elec = Obj("ElecTrap", null, -3, 0);
        ElecTrapScript elecScript = elec.AddComponent<ElecTrapScript>();
        elecScript.Electricity = Art(Obj("Electricity", elec), "electricity");
        // Only the child Collider, a 1×1 trigger, is tagged Hole; the Electricity child is a
        // sprite handed to the script.
        elecScript.Collider = Box(Obj("Collider", elec, 0, 0, "Hole"), 1, 1, true);

        GameObject saw = Obj("SawTrap", null, -1.5f, 3);
        SawScript sawScript = saw.AddComponent<SawScript>();
        // The trap sits at (-1.5,3), so its end points at local x -1 and 1 lie at world x -2.5 and
        // -0.5 on y 3, and the saw starts between them.
        sawScript.PosStart = Obj("PosStart", saw, -1, 0);
        sawScript.PosEnd = Obj("PosEnd", saw, 1, 0);
        sawScript.Saw = Circle(Art(Obj("Saw", saw, 0, 0, "Hole"), "saw"), 0.4f, true);
        sawScript.Speed = 1;

        GameObject club = Obj("ClubTrap", null, -1.5f, -3);
        KeuleScript clubScript = club.AddComponent<KeuleScript>();
        // The club is a 0.4×1.5 trigger box tagged Hole, a child of the trap at (-1.5,-3).
        clubScript.Keule = Box(Art(Obj("Club", club, 0, 0, "Hole"), "club"), 0.4f, 1.5f, true);
        clubScript.RotationSpeed = 180;

        GameObject gun = Art(Obj("FireGun", null, 1.5f, 3), "firegun");
        FireGunScript gunScript = gun.AddComponent<FireGunScript>();
        // The clip is given only a length of 1.
        gunScript.AnimClip = new AnimationClip { length = 1 };
        gunScript.AnimationObject = Box(Art(Obj("Fire", gun, 0, 0, "Hole"), "fire"), 1, 1, true);
        // The fire starts inactive, so it and its trigger are left out of frames and listings
        // until a script activates it.
        gunScript.AnimationObject.SetActive(false);

        // The mover starts on the first of its three waypoints, (1.5,-3), followed by (2.5,-3) and
        // (2.5,-4); the waypoints are plain root objects.
        MoveRotateScript mover = Circle(Art(Obj("Mover", null, 1.5f, -3, "Hole"), "mover"), 0.4f, true).AddComponent<MoveRotateScript>();
        mover.Speed = 1;
        mover.Path = new[] { Obj("Waypoint1", null, 1.5f, -3), Obj("Waypoint2", null, 2.5f, -3), Obj("Waypoint3", null, 2.5f, -4) };
    }

    static GameObject Player()
    {
        // A solid 0.4 circle tagged Player; its Rigidbody2D lets the engine move it by velocity
        // and pair it with triggers, since a pair needs a body on one side.
        GameObject player = Engine.Prefab(Circle(Obj("Player", null, 0, 0, "Player"), 0.4f, false));
        PlayerScript script = player.AddComponent<PlayerScript>();
        script.Speed = 3;
        player.AddComponent<TriggerScript>();
        player.AddComponent<Rigidbody2D>();
        // The standing sprite and the walking animation are two child renderers handed to
        // PlayerScript.
        script.SpriteStanding = Art(Obj("SpriteStanding", player), "player standing");
        script.Animation = Art(Obj("Animation", player), "player walking");
        return player;
    }

    static void Coin(string name, float x, float y, int value)
    {
        GameObject coin = Obj(name, null, x, y);
        // value is the coin's worth: Coin1 is 10 and Coin2 20.
        coin.AddComponent<PickupScript>().value = value;
        Collectable(coin, "coin");
    }

    /// <summary>Rises and vanishes when collected; its sprite shows only when items are visible.</summary>
    static void Collectable(GameObject item, string sprite)
    {
        // The 0.3 trigger circle goes on the item itself, while the visible sprite is a child
        // handed to HideScript.
        item.AddComponent<CollectedScript>();
        item.AddComponent<DestroyScript>();
        item.AddComponent<HideScript>().Sprite = Art(Obj("Sprite", item), sprite);
        Circle(item, 0.3f, true);
    }

    static void MainCamera(bool menu)
    {
        // MainCamera is the tag Unity's Camera.main looks for.
        GameObject camera = Obj("MainCamera", null, 0, 0, "MainCamera");
        camera.AddComponent<Camera>();
        ControllingCameraAspectScript aspect = camera.AddComponent<ControllingCameraAspectScript>();
        // The menu uses the second aspect setting and levels the first; both targets, 9 and 16,
        // are set either way.
        aspect.use2 = menu;
        aspect.use1 = !menu;
        aspect.targetAspectRatio1 = 9;
        aspect.targetAspectRatio2 = 16;
    }

    /// <summary>
    /// The file is read from the folder of the program's binaries, not the data folder.
    /// </summary>
    static TextAsset Quests() => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Quests.csv")));

    static GameObject Background() => Engine.Prefab(Art(Obj("Background"), "background"));

    /// <summary>
    /// For example Sheet("wall") gives sprites wall1, wall2 and wall3.
    /// </summary>
    static Sprite[] Sheet(string name) => new[] { new Sprite(name + "1"), new Sprite(name + "2"), new Sprite(name + "3") };

    static Button Wizard(string name, GameObject parent, int cost, float units, Action<ButtonWizardScript> buy)
    {
        // Made with no listener, so it can take one below that captures its own script.
        Button button = Btn(name, parent, null);
        ButtonWizardScript script = button.gameObject.AddComponent<ButtonWizardScript>();
        script.Cost = cost;
        script.Units = units;
        script.TextCost = Label("TextCost", button.gameObject);
        button.onClick.AddListener(() => buy(script));
        return button;
    }

    /// <summary>Pointer down chooses the direction and starts walking; pointer up stops.</summary>
    static void Control(string name, GameObject parent, Action direction, PlayerMovementScript move)
    {
        EventTrigger control = Obj(name, parent).AddComponent<EventTrigger>();
        // Listeners run in the order added, so pointer down sets the direction before walking
        // starts.
        control.pointerDown.AddListener(direction);
        control.pointerDown.AddListener(() => move.SetPointerDown(true));
        control.pointerUp.AddListener(() => move.SetPointerDown(false));
    }

    static Button Btn(string name, GameObject parent, Action click)
    {
        Button button = Obj(name, parent).AddComponent<Button>();
        // A null click leaves the button with no listener.
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Art(GameObject go, string sprite)
    {
        go.AddComponent<SpriteRenderer>().sprite = sprite == null ? null : new Sprite(sprite);
        return go;
    }

    static GameObject Circle(GameObject go, float radius, bool trigger)
    {
        CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        return go;
    }

    static GameObject Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
        // The size comes from width and height, with z 0.
        collider.size = new Vector3(width, height);
        collider.isTrigger = trigger;
        return go;
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        // The tag defaults to "Untagged", Unity's tag for objects without one.
        var go = new GameObject(name) { tag = tag };
        // The parent is set before the position, so x and y are local to the parent.
        if (parent != null) go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }
}
