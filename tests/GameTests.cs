/*
 * xUnit tests that play the game through Host. Open starts the host on a new temporary data
 * folder, and Run sends text commands such as "click Play" or "hold Up 0.5" in order. The
 * assertions then read the scene back through GameObject.Find, FindObjectOfType and the scripts'
 * public fields. Printed captures Console.Out while commands run, and some tests start Host again
 * on the same folder to check what was saved. Parallel runs are off because Time.timeScale,
 * Store.Paid, Engine.Quit and the loaded scene are static, so every test shares them.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example host's scenes with its commands, on a fresh persistentDataPath.
/// </summary>
public class GameTests
{
    /// <summary>
    /// CreateTempSubdirectory makes a new, uniquely named empty folder on each call, so every test
    /// starts with no save files.
    /// </summary>
    static string NewDataPath() => Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Returns the folder so a test can call Host.Start on it again and see what the first run
    /// saved.
    /// </summary>
    static string Open()
    {
        string dataPath = NewDataPath();
        Host.Start(dataPath);
        return dataPath;
    }

    /// <summary>
    /// Select is lazy, so the commands run only as string.Concat walks them, in the given order;
    /// the texts Host.Run returns are joined with no separator.
    /// </summary>
    static string Run(params string[] commands) => string.Concat(commands.Select(Host.Run));

    /// <summary>What the commands and the game print on standard output.</summary>
    static string Printed(params string[] commands)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        // Console.Out is put back in finally, so a command that throws cannot leave later tests
        // writing into this StringWriter.
        Console.SetOut(output);
        try
        {
            // Run executes before Write, so the joined return texts come after whatever the game
            // printed meanwhile.
            output.Write(Run(commands));
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// Per GameObject.Find, only an active object counts, so a hidden panel reads as not shown.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    static int Scene => SceneManager.GetActiveScene().buildIndex;

    static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static Vector3 PlayerAt => GameObject.Find("Player(Clone)").transform.position;

    /// <summary>The sprite of the coin in the Show zone, shown only while items are visible.</summary>
    static GameObject HiddenCoin => GameObject.Find("Coin2").GetComponent<HideScript>().Sprite;

    static PlayerData Player => Find<DataLoaderScript>().GetPlayerData();

    static ButtonQuestScript[] QuestButtons => Children<ButtonQuestScript>(Find<MenuManagerScript>().ParentQuestSelection);

    /// <summary>
    /// Looks one level down only, and children without a T are dropped rather than kept as nulls.
    /// </summary>
    static T[] Children<T>(GameObject parent) =>
        Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).GetComponent<T>()).Where(c => c != null).ToArray();

    /// <summary>Degrees turned clockwise while the commands run.</summary>
    static float Turn(GameObject go, string command)
    {
        float before = go.transform.rotation.eulerAngles.z;
        Run(command);
        // Turning clockwise lowers z, hence before minus after; both angles lie in [0, 360), so
        // adding 360 keeps the value positive before % 360. Example: z going from 10 to 340 gives
        // 10 − 340 + 360 = 30 degrees. A turn of 360 or more in one call reads as only its
        // remainder.
        return (before - go.transform.rotation.eulerAngles.z + 360) % 360;
    }

    [Fact]
    public void SaveDataUsesDefaultsReadsBackAndRefusesOtherTypes()
    {
        // Builds a lone loader outside Host; persistentDataPath has to be set before Init, and
        // Quests.csv is read from the test output folder.
        string dataPath = NewDataPath();
        Application.persistentDataPath = dataPath;
        DataLoaderScript loader = new GameObject("Loader").AddComponent<DataLoaderScript>();
        loader.AssetQuests = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Quests.csv")));
        loader.Init();
        Assert.Equal(500, loader.GetPlayerData().GetCoins());
        Assert.Equal(new[] { 1, 2, 3 }, loader.GetQuestData().GetListQuests().Select(q => q.QuestNumber));
        Assert.Equal(new[] { true, false, false }, loader.GetQuestData().GetListQuests().Select(q => q.Playable));
        Assert.False(loader.GetSettings().SoundOn);
        Assert.All(new[] { "Player", "QuestData", "SettingsData" }, f => Assert.True(File.Exists(Path.Combine(dataPath, f + ".dat"))));

        loader.GetPlayerData().AddCoins(25);
        loader.SavePlayerData();
        // Init after SavePlayerData must read the file back: 500 + 25 gives 525, where a reset
        // would give 500.
        loader.Init();
        Assert.Equal(525, loader.GetPlayerData().GetCoins());

        using (FileStream file = File.Create(Path.Combine(dataPath, "SettingsData.dat")))
        {
            new BinaryFormatter().Serialize(file, new Version(1, 0));
        }
        // A System.Version is a well-formed BinaryFormatter stream of the wrong type, so Init must
        // throw SerializationException instead of falling back to defaults.
        Assert.Throws<SerializationException>(() => loader.Init());
    }

    [Fact]
    public void OpeningTheGameShowsTheMenuFromANewSave()
    {
        Open();
        MenuManagerScript menu = Find<MenuManagerScript>();
        Assert.True(Shown("PanelMain"));
        Assert.Equal("500", menu.TextCoins.text);
        Assert.Equal("Wizards used: 0", menu.TextWizardsUsed.text);
        Assert.Equal("Progress: 0%", menu.TextGameProgress.text);
        Assert.Equal("Version: 1.0", menu.TextAppVersion.text);
        Assert.False(menu.ToggleSound.isOn);
        ButtonQuestScript[] buttons = QuestButtons;
        Assert.Equal(2, buttons.Length);
        Assert.Equal(new[] { "1", "2" }, buttons.Select(b => b.TextNumber.text));
        Assert.Equal("00:00", buttons[0].TextBestTime.text);
        Assert.Equal(new[] { true, false }, buttons.Select(b => b.GetComponent<Button>().interactable));
        Assert.DoesNotContain(buttons, b => b.ImageChecked.activeSelf);
    }

    [Fact]
    public void MenuPanelsReturnWithBackAndBackOnTheMainPanelQuits()
    {
        Open();
        foreach (var (button, panel) in new[] { ("Quests", "PanelQuests"), ("Settings", "PanelSettings"), ("Inventory", "PanelInventory"), ("Help", "PanelHelp"), ("GetCoins", "PanelInventory") })
        {
            Run("click " + button);
            Assert.True(Shown(panel) && Shown("Back") && !Shown("PanelMain"), panel);
            Run("click Back");
            Assert.True(Shown("PanelMain") && !Shown(panel), panel);
        }
        Run("click Settings", "click Reset");
        Assert.True(Shown("PanelConfirmationReset"));
        // The back key closes the reset confirmation straight to the main panel, and only a back
        // on the main panel sets Engine.Quit.
        Run("back");
        Assert.True(Shown("PanelMain"));
        Assert.False(Engine.Quit);
        Run("back");
        Assert.True(Engine.Quit);
    }

    [Fact]
    public void SoundSettingIsSavedAndLevelSoundsPlayOnlyWhenOn()
    {
        string dataPath = Open();
        Run("click Play");
        Assert.False(Shown("WindSound(Clone)"));
        // ToggleSound starts off, so this click turns it on; the Host.Start below on the same
        // folder checks that the setting was saved.
        Run("back", "click Settings", "click ToggleSound");
        Host.Start(dataPath);
        Assert.True(Find<MenuManagerScript>().ToggleSound.isOn);
        Run("click Play");
        Assert.True(Shown("WindSound(Clone)"));
        // With sound on, 1.2 s of walking up picks up the first coin and the key, and each pickup
        // spawns its sound object.
        Run("click Start", "hold Up 1.2");
        Assert.True(Shown("CoinSound(Clone)") && Shown("KeySound(Clone)"));
    }

    [Fact]
    public void ResetRestoresTheDefaults()
    {
        Open();
        // Quest 1 is played to its end with sound on, picking up the first coin: 500 + 10 = 510.
        // Finishing also unlocks quest 2.
        Run("click Settings", "click ToggleSound", "click Back", "click Play", "click Start", "hold Up 3", "click Quit");
        Assert.Equal("510", Find<MenuManagerScript>().TextCoins.text);
        Run("click Settings", "click Reset", "click No");
        Assert.True(Shown("PanelMain"));
        Run("click Settings", "click Reset", "click Yes");
        MenuManagerScript menu = Find<MenuManagerScript>();
        Assert.Equal("500", menu.TextCoins.text);
        Assert.False(menu.ToggleSound.isOn);
        // Yes restores 500 coins and sound off, and it locks quest 2 again after the finished run
        // above had unlocked it.
        Assert.False(QuestButtons[1].GetComponent<Button>().interactable);
    }

    [Fact]
    public void PurchasesDeliverOnlyWhenThePaymentIsMade()
    {
        string dataPath = Open();
        // Without payment, each purchase prints a not-paid message and changes nothing: coins stay
        // 500 and the inventory stays open.
        Assert.Contains("not paid", Printed("click Inventory", "click BuyCoins", "click UnlockAll"));
        Assert.Equal("500", Find<MenuManagerScript>().TextCoins.text);
        Assert.True(Shown("PanelInventory"));
        // Store.Paid is static, so it goes back to false in finally even when an assertion fails,
        // keeping later tests unpaid.
        Store.Paid = true;
        try
        {
            Run("click BuyCoins");
            Assert.Equal("1500", Find<MenuManagerScript>().TextCoins.text);
            Run("click UnlockAll");
            Assert.True(Shown("PanelMain"));
        }
        finally
        {
            Store.Paid = false;
        }
        // A fresh Host.Start on the same folder proves both purchases were saved: 1500 coins (500
        // + 1000) and quest 2 open.
        Host.Start(dataPath);
        Assert.Equal("1500", Find<MenuManagerScript>().TextCoins.text);
        Assert.True(QuestButtons[1].GetComponent<Button>().interactable);
    }

    [Fact]
    public void RateUsOpensTheStorePage()
    {
        Open();
        Assert.Contains("open market://details?id=com.example.mazegame", Printed("click RateUs"));
    }

    [Fact]
    public void QuestButtonAndPlayStartTheLevel()
    {
        Open();
        Run("click Quests", "click ButtonQuest(Clone)");
        Assert.Equal(1, Scene);
        // Before Start is clicked, one back leaves the level for scene 0; after Start, the first
        // back opens the pause menu instead.
        Run("back");
        Assert.Equal(0, Scene);
        Run("click Play");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void LevelStartsFrozenAndStartGameRunsTheClock()
    {
        Open();
        Run("click Play");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("PanelStart") && !Shown("PanelControls"));
        Assert.Equal("Q1", Label("TextLevel"));
        Assert.Equal("500", Label("TextCoins"));
        Assert.True(Shown("Background(Clone)"));
        // Compared through Vector3.Equals, which allows up to 1e-5 of distance.
        Assert.Equal(GameObject.Find("StartTile").transform.position, PlayerAt);
        Assert.StartsWith("ground", GameObject.Find("GroundTile").GetComponent<SpriteRenderer>().sprite.name);
        Assert.StartsWith("wall", GameObject.Find("Wall").GetComponent<SpriteRenderer>().sprite.name);
        Assert.StartsWith("corner", GameObject.Find("Corner").GetComponent<SpriteRenderer>().sprite.name);
        // Start sets timeScale to 1 and swaps the start panel for the controls; 1.1 s of play
        // reads 00:01.
        Run("click Start", "wait 1.1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("PanelControls") && Shown("PanelGeneralControls") && !Shown("PanelStart"));
        Assert.Equal("00:01", Label("TextGameTime"));
    }

    [Fact]
    public void HoldingAControlWalksTurnsAndAnimatesThePlayer()
    {
        Open();
        Run("click Play", "click Start");
        EventTrigger right = GameObject.Find("Right").GetComponent<EventTrigger>();
        // The control is pressed by raising its EventTrigger events directly, so it stays held
        // across the waits until pointerUp is raised.
        right.pointerDown.Invoke();
        Run("wait 0.5");
        Assert.True(Shown("Animation") && !Shown("SpriteStanding"));
        Assert.Equal(270, GameObject.Find("Animation").transform.rotation.eulerAngles.z);
        Assert.InRange(PlayerAt.x, 1.4f, 1.5f);
        right.pointerUp.Invoke();
        Run("wait 0.1");
        // x is read 0.1 s after release and must not change during the next half second, by which
        // time the standing sprite is back.
        float x = PlayerAt.x;
        Run("wait 0.5");
        Assert.True(Shown("SpriteStanding") && !Shown("Animation"));
        Assert.Equal(x, PlayerAt.x);
    }

    [Fact]
    public void PauseMenuResumesRestartsAndBackKeyPausesThenQuits()
    {
        Open();
        Run("click Play", "click Start", "click Menu");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("PanelMenu") && !Shown("PanelControls"));
        Run("click Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("PanelControls") && !Shown("PanelMenu"));
        Run("click Menu", "click Restart");
        Assert.True(Shown("PanelStart"));
        Run("click Start", "back");
        Assert.True(Shown("PanelMenu"));
        // After Start, the first back opens the pause menu and a second back leaves to scene 0.
        Run("back");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void CoinPickupAddsItsValueRisesAndVanishes()
    {
        Open();
        // Half a second up reaches Coin1: its value of 10 turns 500 into 510, and the coin rises
        // above y 2 and is gone a second later.
        Run("click Play", "click Start", "hold Up 0.5");
        Assert.Equal("510", Label("TextCoins"));
        Assert.True(GameObject.Find("Coin1").transform.position.y > 2);
        Run("wait 1");
        Assert.False(Shown("Coin1"));
    }

    [Fact]
    public void KeyOpensItsDoorAndRemovesItsBlockLock()
    {
        Open();
        // Walking up for 1.2 s takes the key. Its door then hides the keyhole, loses its
        // BoxCollider2D and drops to alpha 0.7, and BlockLock goes away.
        Run("click Play", "click Start", "hold Up 1.2");
        DoorScript door = Find<DoorScript>();
        Assert.False(door.KeyHole.activeSelf);
        Assert.Null(door.GetComponent<BoxCollider2D>());
        Assert.Equal(0.7f, door.DoorObject.GetComponent<Renderer>().material.color.a);
        Assert.False(Shown("BlockLock"));
    }

    [Fact]
    public void HiddenItemsShowOnlyInsideAShowZoneAndGridStaysOff()
    {
        Open();
        Run("click Play", "click Start");
        Assert.False(Find<GroundTileScript>().Grid.activeSelf);
        Assert.False(HiddenCoin.activeSelf);
        Run("hold Right 0.5");
        Assert.True(HiddenCoin.activeSelf);
        Run("hold Left 0.5");
        Assert.False(HiddenCoin.activeSelf);
    }

    [Fact]
    public void BeamerSendsThePlayerToItsTargetWhichDoesNotSendItBack()
    {
        Open();
        // After 1.9 s right the player ends at y −6 to three decimals and past x 6, so it stayed
        // at the beamer's target.
        Run("click Play", "click Start", "hold Right 1.9");
        Assert.Equal(-6f, PlayerAt.y, 3);
        Assert.True(PlayerAt.x > 6);
    }

    [Fact]
    public void OnewayGateOpensOnlyWhileThePlayerIsInside()
    {
        Open();
        Run("click Play", "click Start", "hold Down 0.4");
        GameObject gate = Find<OnewayScript>().ObjectCollider;
        Assert.False(gate.activeSelf);
        Run("hold Down 0.6");
        Assert.True(gate.activeSelf);
    }

    [Fact]
    public void ElectricTrapAndFireGunKeepTheirTimesAndALiveTrapEndsTheRun()
    {
        Open();
        Run("click Play", "click Start");
        GameObject elec = Find<ElecTrapScript>().Electricity, fire = Find<FireGunScript>().AnimationObject;
        // Waits add up from Start. Electricity is off at 1.9 s, on from 2.1 to 6.9, off from 7.1
        // to 11.9 and on at 12.1, so it switches near 2, 7 and 12 s. The fire animation is on at
        // 4.1 and 10.1 but off again by 5.1 and 11.9, so it fires near 4 and 10 s, 6 s apart.
        foreach (var (wait, elecOn, fireOn) in new[] { ("1.9", false, false), ("0.2", true, false), ("1.8", true, false), ("0.2", true, true),
            ("1", true, false), ("1.8", true, false), ("0.2", false, false), ("2.8", false, false), ("0.2", false, true), ("1.8", false, false), ("0.2", true, false) })
        {
            Run("wait " + wait);
            Assert.Equal((elecOn, fireOn), (elec.activeSelf, fire.activeSelf));
        }
        // After Restart, 0.8 s left reaches a live trap; time is still running just after, and
        // game over shows within 2.5 s.
        Run("click Menu", "click Restart", "click Start", "hold Left 0.8");
        Assert.Equal(1, Time.timeScale);
        Run("wait 2.5");
        Assert.True(Shown("PanelGameOver"));
    }

    [Fact]
    public void FinishSavesTheQuestAndNextLeadsToTheGameEnd()
    {
        Open();
        Run("click Quests", "click ButtonQuest(Clone)", "click Start", "hold Up 3");
        Assert.True(Shown("PanelEnd") && !Shown("PanelControls"));
        Assert.True(HiddenCoin.activeSelf);
        Run("click Next");
        Assert.Equal(2, Scene);
        Assert.Equal("Q2", Label("TextLevel"));
        QuestData saved = Find<DataLoaderScript>().GetQuestData();
        Assert.True(saved.GetQuestByBuild(1).Accomplished);
        // With precision 1 both values are rounded to one decimal, so the best time must lie
        // within about 0.05 of 2.4.
        Assert.Equal(2.4f, saved.GetQuestByBuild(1).BestTime, 1);
        Assert.True(saved.GetQuestByBuild(2).Playable);
        // Finishing quest 2 and clicking Next gives the game-end panel rather than another level.
        Run("click Start", "hold Up 3", "click Next");
        Assert.True(Shown("PanelGameEnd") && !Shown("PanelEnd"));
        Run("click Purchase");
        Assert.True(Shown("PanelPurchase") && !Shown("PanelGameEnd"));
        Run("click Quit");
        // 66% fits two of the three quests in Quests.csv being done, with the fraction dropped:
        // 2/3 = 66.7 shows as 66.
        Assert.Equal("Progress: 66%", Find<MenuManagerScript>().TextGameProgress.text);
        Assert.All(QuestButtons, b => Assert.True(b.ImageChecked.activeSelf && b.GetComponent<Button>().interactable));
    }

    [Fact]
    public void GameOverDropsPickedUpCoinsAndKeepsSpentCoins()
    {
        Open();
        // Coins picked up in a run that ends in game over are dropped, so 510 goes back to 500.
        Run("click Play", "click Start", "hold Up 0.5", "hold Down 2.5", "wait 1");
        Assert.True(Shown("PanelGameOver"));
        Run("click Quit");
        Assert.Equal("500", Find<MenuManagerScript>().TextCoins.text);
        // Slow1, bought mid-run, stays spent after game over: 500 − 50 = 450, with one wizard
        // used.
        Run("click Play", "click Start", "click Inventory", "click Slow1", "hold Down 2", "wait 1", "click Quit");
        Assert.Equal("450", Find<MenuManagerScript>().TextCoins.text);
        Assert.Equal("Wizards used: 1", Find<MenuManagerScript>().TextWizardsUsed.text);
    }

    [Fact]
    public void PowerUpsCostCoinsSlowTheTrapsAndShowItems()
    {
        Open();
        Run("click Play", "click Start");
        GameObject saw = Find<SawScript>().Saw, club = Find<KeuleScript>().Keule, mover = Find<MoveRotateScript>().gameObject;
        GameObject coin = HiddenCoin;
        float[] normal = { Turn(saw, "wait 0.5"), Turn(club, "wait 0.5"), Turn(mover, "wait 0.5") };
        Run("click Inventory");
        // The inventory freezes time while it is open.
        Assert.Equal(0, Time.timeScale);
        Assert.False(GameObject.Find("Double3").GetComponent<Button>().interactable);
        // Double1 costs 100 (500 → 400), counts one wizard, resumes time and shows the wizard
        // panel and hidden items.
        Run("click Double1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("400", Label("TextCoins"));
        Assert.Equal(1, Player.GetWizardsUsed());
        Assert.True(Shown("PanelWizard") && coin.activeSelf);
        float[] slow = { Turn(saw, "wait 0.5"), Turn(club, "wait 0.5"), Turn(mover, "wait 0.5") };
        // Each slowed turn must be within half a degree of a fifth of its normal turn.
        Assert.Equal(normal.Select(t => t / 5), slow, (a, b) => Math.Abs(a - b) < 0.5f);
        // After the three 0.5 s turns, 1.5 s have passed and the countdown reads 3.5, which fits a
        // 5 s effect.
        Assert.Equal("3.5", Label("TextWizardCountdown"));
        Run("click Inventory");
        Assert.DoesNotContain(Children<ButtonWizardScript>(Find<WorldScript>().PanelInventory), b => b.GetComponent<Button>().interactable);
        // Five more seconds end the effect, removing the wizard panel and hiding the coin again.
        Run("click Close", "wait 5");
        Assert.False(Shown("PanelWizard") || coin.activeSelf);
        Run("click Inventory", "click Visibility1", "wait 0.5");
        Assert.True(coin.activeSelf);
        // Visibility1 costs 50 (400 → 350) and shows the coin, but leaves the saw at its normal
        // speed, to one decimal.
        Assert.Equal(normal[0], Turn(saw, "wait 0.5"), 1);
        Assert.Equal("350", Label("TextCoins"));
    }

    [Fact]
    public void CameraFitsTheScreenInMenuAndLevel()
    {
        Open();
        Assert.Equal(6.094f, Camera.main.orthographicSize, 3);
        Run("click Play");
        // The level viewport leaves 0.0897 below and 1 − 0.0897 − 0.8205 = 0.0898 above, two
        // nearly equal bands.
        Assert.Equal(0.0897f, Camera.main.rect.y, 3);
        Assert.Equal(0.8205f, Camera.main.rect.height, 3);
    }

    [Fact]
    public void SpinnerTurnsAtItsSpeed()
    {
        Open();
        // Turn counts clockwise, so the spinner turns 90 degrees clockwise in one second, to one
        // decimal.
        Assert.Equal(90f, Turn(Find<UIRotationScript>().gameObject, "wait 1"), 1);
    }
}
