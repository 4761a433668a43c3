/*
 * Runs the in-level UI and bookkeeping: it loads saved data, finds the current quest from the
 * active scene's build index, and keeps Time.timeScale at 0 until StartGame. The start, pause
 * menu, inventory, wizard, end and game over panels are switched from here, and GameScript calls
 * ShowEnd, ShowGameOver, HidePartial and AddCoins. Finishing records the best time, unlocks the
 * next quest and saves; losing keeps coins spent on wizards but drops those collected in the run.
 * Each frame Update refreshes the clock and the wizard countdown and checks the Android back key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WorldScript : MonoBehaviour
{
    //Panels
    public GameObject PanelStart;
    public GameObject PanelEnd;
    public GameObject PanelGameOver;
    public GameObject PanelPurchase;
    public GameObject PanelGameEnd;
    public GameObject PanelMenu;
    public GameObject PanelInventory;
    public GameObject PanelWizard;
    public GameObject PanelControls;
    public GameObject PanelGeneralControls;

    public GameObject PanelGameInfo;

    //Texts    
    public Text TextGameTime;
    public Text TextLevel;
    public Text TextCoins;
    public Text TextWizardCountdown;

    //Buttons
    public Button ButtonWizardSlow1;
    public Button ButtonWizardSlow2;
    public Button ButtonWizardSlow3;
    public Button ButtonWizardVisibility1;
    public Button ButtonWizardVisibility2;
    public Button ButtonWizardVisibility3;
    public Button ButtonWizardDouble1;
    public Button ButtonWizardDouble2;
    public Button ButtonWizardDouble3;

    public GameObject WindSoundPrefab;
    public GameObject CoinSoundPrefab;
    public GameObject KeySoundPrefab;
    

    GameScript ScriptGame;
    DataLoaderScript ScriptDataLoader;
    QuestData questData;
    SettingsData Settings;
    PlayerData playerData;
    QuestData.Quest CurrentQuest;
    QuestData.Quest NextQuest;

    /// <summary>
    /// The coin balance on entry and the coins picked up this run; ShowGameOver compares them to
    /// decide what to save.
    /// </summary>
    int CoinsAtStart;
    int CoinsCollected;
    /// <summary>
    /// Seconds left on the displayed wizard timer; 0 means no timer.
    /// </summary>
    float WizardCountdown = 0;

    // Start is called before the first frame update
    void Start()
    {
        HideAll();
        // Time stays frozen behind the start panel until StartGame sets it back to 1.
        Time.timeScale = 0;
        ScriptGame = GetComponent<GameScript>();
        ScriptDataLoader = GetComponent<DataLoaderScript>();
        ScriptDataLoader.Init();
        Init();
    }
    // Update is called once per frame
    void Update()
    {
        CheckBackButton();
        UpdateGameTime();
        UpdateWizardCountdown();
    }
    void Init()
    {
        this.Settings = ScriptDataLoader.GetSettings();
        this.questData = ScriptDataLoader.GetQuestData();
        this.playerData = ScriptDataLoader.GetPlayerData();
        InitSound();
        CoinsAtStart = playerData.GetCoins();        
        // GameScript.Init needs this script and spawns the player, so the data must already be
        // loaded at this point.
        ScriptGame.Init(this);
        CurrentQuest = questData.GetQuestByBuild(SceneManager.GetActiveScene().buildIndex);
        NextQuest = questData.GetNextQuest(CurrentQuest);
        UpdateTextLevel();
        UpdateTextCoins();        
        ShowStart();
    }


    //Panel handle
    void HideAll()
    {
        PanelStart.SetActive(false);
        PanelEnd.SetActive(false);
        PanelGameOver.SetActive(false);
        PanelPurchase.SetActive(false);
        PanelGameEnd.SetActive(false);
        PanelMenu.SetActive(false);
        PanelInventory.SetActive(false);
        PanelWizard.SetActive(false);
        PanelControls.SetActive(false);
        PanelGeneralControls.SetActive(false);
        PanelGameInfo.SetActive(false);
    }
    void ShowStart()
    {
        PanelStart.SetActive(true);
        PanelGameInfo.SetActive(true);
    }
    public void ShowEnd(bool b)
    {
        PanelEnd.SetActive(b);
        PanelControls.SetActive(!b);
        PanelGeneralControls.SetActive(!b);
        // Uses the same clock as the on-screen timer, read after GameScript has already frozen
        // time on arrival.
        float currentTime = Time.timeSinceLevelLoad;
        float BestTime = CurrentQuest.BestTime;
        CurrentQuest.Accomplished = true;  
        //Set new besttime
        if (BestTime==0) 
        {
            // A stored BestTime of 0 means none yet. E.g. a first clear at 42.3 s stores 42.3; a
            // later 40.1 replaces it, while 45.0 leaves it.
            CurrentQuest.BestTime = currentTime;
        }    
        else if(currentTime < BestTime)
        {
                   
            CurrentQuest.BestTime = currentTime;
        }
        if (NextQuest !=null)
        {
            NextQuest.Playable = true;
        }
        // Both stores are saved: quest progress, and the coins collected or spent during the run.
        ScriptDataLoader.SaveQuestData();
        ScriptDataLoader.SavePlayerData();
    }
    public void ShowGameOver(bool b)
    {
        // On game over player data is saved only when coins, less those collected in this run,
        // dropped below the start value, i.e. after buying a power-up, so spent coins stay spent
        // while coins collected in a lost run are not saved.
        if (b == true && playerData.GetCoins() - CoinsCollected < CoinsAtStart)
        {
            // E.g. start at 100, collect 5 (105), buy a 20-coin wizard (85): 85 - 5 = 80 < 100, so
            // the 5 are removed and 80 is saved. Without the purchase, 105 - 5 = 100 is not below
            // 100 and nothing is saved.
            playerData.RemoveCoins(CoinsCollected);
            CoinsCollected = 0;
            ScriptDataLoader.SavePlayerData();
        }
        PanelGameOver.SetActive(b);
        PanelControls.SetActive(!b);
    }
    public void HidePartial()
    {
        // Hides only the control panels and leaves any other open panel as it is.
        PanelControls.SetActive(false);
        PanelGeneralControls.SetActive(false);
    }
    public void ShowMenu(bool b)
    {        
        if (b==true)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }        
        PanelControls.SetActive(!b);
        PanelMenu.SetActive(b);
        PanelGeneralControls.SetActive(!b);
        // Closing the menu shows the wizard panel again only while an effect runs.
        ShowPanelWizard(!b);
    }
    public void ShowPurchase()
    {
        HideAll();
        PanelPurchase.SetActive(true);
    }
    public void ShowGameEnd()
    {
        HideAll();
        PanelGameEnd.SetActive(true);
    }

    public void ShowInventory(bool b)
    {
        if (b == true)
        {
            Time.timeScale = 0;
            // Button states are refreshed each time the inventory opens, since coins change during
            // play.
            UpdateInventory();
        }
        else
        {
            Time.timeScale = 1;
        }
        PanelControls.SetActive(!b);
        PanelInventory.SetActive(b);
        PanelGeneralControls.SetActive(!b);
    }
    void ShowPanelWizard(bool b)
    {
        // Showing is refused when no wizard effect runs; hiding always works.
        if(b==true && ScriptGame.WizardActive()==false)
        {
            PanelWizard.SetActive(false);
            return;
        }
        PanelWizard.SetActive(b);
    }

    //Event Listener
    public void StartGame()
    {
        HideAll();
        Time.timeScale = 1;
        PanelControls.SetActive(true);
        PanelGeneralControls.SetActive(true);
        PanelGameInfo.SetActive(true);
    }
    public void RestartGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void Quit()
    {
        SceneManager.LoadScene(0);
    }

    public void GoNextQuest()
    {
        if (NextQuest != null)
        {
            // A next quest whose scene is not in the build counts as the end of the game, the same
            // as having no next quest.
            if (SceneExists(NextQuest.BuildNr) == false)
            { 
                this.ShowGameEnd();            
                return;
            }
            SceneManager.LoadScene(NextQuest.BuildNr);
        }
        else
        {            
            this.ShowGameEnd();            
        }
    }

    void CheckBackButton()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // At normal speed the back key opens the pause menu; with time frozen (start,
                // pause, end or game over) it leaves to scene 0. Wizard slow motion does not
                // change Time.timeScale, so it still counts as running.
                if (Time.timeScale == 1)
                {
                    this.ShowMenu(true);
                }
                else
                {
                    Quit();
                }
            }
        }
    }   

    //WIZARDS
    public void BuyWizardSlowMotion(ButtonWizardScript script)
    {
        // Closing the inventory resumes time before the effect starts.
        ShowInventory(false);
        // No coin check here; the buttons are enabled in UpdateInventory based on player data.
        this.playerData.RemoveCoins(script.Cost);
        // The spent coins are not saved here; ShowEnd or ShowGameOver writes player data later.
        this.playerData.AddWizardUsed();
        this.ScriptGame.StartSlowMotion(script.Units);
        StartWizardCountDown(script.Units);
        UpdateTextCoins();
    }
    public void BuyWizardVisibility(ButtonWizardScript script)
    {
        ShowInventory(false);
        this.playerData.RemoveCoins(script.Cost);
        this.playerData.AddWizardUsed();
        this.ScriptGame.StartVisibility(script.Units);
        StartWizardCountDown(script.Units);
        UpdateTextCoins();
    }
    public void BuyWizardDouble(ButtonWizardScript script)
    {
        ShowInventory(false);
        this.playerData.RemoveCoins(script.Cost);
        this.playerData.AddWizardUsed();
        this.ScriptGame.StartVisibility(script.Units);
        // Both effects start with the same duration and share one countdown.
        this.ScriptGame.StartSlowMotion(script.Units);
        StartWizardCountDown(script.Units);
        UpdateTextCoins();
    }

    //UPDATE UI
    void UpdateGameTime()
    {
        this.TextGameTime.text = this.GetStringMMss(Time.timeSinceLevelLoad);
    }
    
    void UpdateTextLevel()
    {
        // E.g. QuestNumber 3 is shown as Q3.
        this.TextLevel.text = "Q" + this.CurrentQuest.QuestNumber.ToString();
    }

    public void UpdateTextCoins()
    {
        this.TextCoins.text = this.playerData.GetCoins().ToString();
    }

    
    void UpdateInventory()
    {
        this.ButtonWizardSlow1.GetComponent<ButtonWizardScript>().UpdateVisibility(playerData, ScriptGame);
        this.ButtonWizardSlow2.GetComponent<ButtonWizardScript>().UpdateVisibility(playerData, ScriptGame);
        this.ButtonWizardSlow3.GetComponent<ButtonWizardScript>().UpdateVisibility(playerData, ScriptGame);

        this.ButtonWizardVisibility1.GetComponent<ButtonWizardScript>().UpdateVisibility(playerData, ScriptGame);
        this.ButtonWizardVisibility2.GetComponent<ButtonWizardScript>().UpdateVisibility(playerData, ScriptGame);
        this.ButtonWizardVisibility3.GetComponent<ButtonWizardScript>().UpdateVisibility(playerData, ScriptGame);

        this.ButtonWizardDouble1.GetComponent<ButtonWizardScript>().UpdateVisibility(playerData, ScriptGame);
        this.ButtonWizardDouble2.GetComponent<ButtonWizardScript>().UpdateVisibility(playerData, ScriptGame);
        this.ButtonWizardDouble3.GetComponent<ButtonWizardScript>().UpdateVisibility(playerData, ScriptGame);
    }

    void UpdateWizardCountdown()
    {        
        // Counts down in scaled time, so it pauses with the game, like GameScript's effect
        // coroutines.
        if (WizardCountdown > 0)
        {
            WizardCountdown -= Time.deltaTime;
        }
        else
        {
            WizardCountdown = 0;
            // Runs every frame once the timer is out, which keeps the wizard panel hidden.
            ShowPanelWizard(false);
        }
        // Rounds to one decimal: 2.347 becomes Round(23.47) / 10 = 2.3.
        float value = Mathf.Round(WizardCountdown * 10) / 10;
        this.TextWizardCountdown.text = value.ToString();
    }
    void StartWizardCountDown(float Start)
    {
        this.PanelWizard.SetActive(true);
        // A new purchase overwrites the remaining time rather than adding to it.
        this.WizardCountdown = Start;
    }

    //Sound
    void InitSound()
    {        
        if (Settings.SoundOn == true)
        {            
            // Each sound is a new prefab instance, created only when sound is on.
            Instantiate(WindSoundPrefab);
        }
    }
    void PlayCoinSound()
    {
        if (Settings.SoundOn == true)
        {
            Instantiate(CoinSoundPrefab);
        }
    }
    public void PlayKeySound()
    {
        if (Settings.SoundOn == true)
        {
            Instantiate(KeySoundPrefab);
        }
    }
    public void AddCoins(int i)
    {
        this.playerData.AddCoins(i);
        // Tracked separately so that a lost run can take these coins back.
        CoinsCollected += i;
        PlayCoinSound();
        UpdateTextCoins();
    }

    //Tools
    public string GetStringMMss(float sec)
    {
        // E.g. 125.7 s gives 02:05, since Floor(125.7 / 60) = 2 and Floor(125.7 % 60) = Floor(5.7)
        // = 5. Minutes are not capped, so an hour shows as 60:00.
        string min = Mathf.Floor(sec / 60).ToString("00");
        string seconds = Mathf.Floor(sec % 60).ToString("00");
        return min + ":" + seconds;
    }
    bool SceneExists(int iBuild)
    {
        return Application.CanStreamedLevelBeLoaded(iBuild);
    }
    SettingsData GetSettings()
    {
        return Settings;
    }
}
