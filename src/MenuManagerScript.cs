/*
 * Drives the main menu scene: it shows one panel at a time, loads settings, player and quest data
 * through DataLoaderScript, and builds a quest button for each quest whose scene is in the build.
 * Start resets the time scale, shows the main panel and starts loading; Init then waits for the
 * frame to end before reading the data, so the texts and quest buttons fill only after that.
 * Button handlers switch panels, save changed data or load scenes, and on Android the back key
 * steps back to the main panel or quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManagerScript : MonoBehaviour
{ 
    //Panels
    public GameObject PanelMain;
    public GameObject PanelQuests;
    public GameObject PanelSettings;
    public GameObject PanelInventory;    
    public GameObject PanelHelp;
    public GameObject PanelConfirmationReset;
    public GameObject ButtonBack;
    public GameObject ButtonGetCoins;
    public GameObject ButtonRateUs;

    public GameObject PrefabBackground;
    public GameObject PrefabButtonQuest;
    public GameObject ParentQuestSelection;
    

    /*INFO PANEL*/
    public Text TextCoins;
    public Text TextWizardsUsed;
    public Text TextGameProgress;

    /*SETTINGS PANEL*/
    public Text TextAppVersion;
    public Toggle ToggleSound;

    DataLoaderScript ScriptDataLoader;
    QuestData questData;
    SettingsData Settings;
    PlayerData playerData;

    List<ButtonQuestScript> ListButtonQuests = new List<ButtonQuestScript>();    

    // Start is called before the first frame update
    void Start()
    {
        // Levels set Time.timeScale to 0 when paused or finished, and loading a scene keeps that
        // value, so it is put back to 1 here.
        Time.timeScale = 1;
        CreateBackground();
        ShowMainPanel();
        UpdateAppVersion();
        ScriptDataLoader = GetComponent<DataLoaderScript>();
        ScriptDataLoader.Init();
        StartCoroutine(Init());
    }

    // Update is called once per frame
    void Update()
    {
        CheckBackButton();
    }
    IEnumerator Init()
    {
        // The data is read only after this frame ends; until then Settings, playerData and
        // questData are null.
        yield return new WaitForEndOfFrame();
        //Create questbuttons
        questData = ScriptDataLoader.GetQuestData();
        this.Settings = ScriptDataLoader.GetSettings();
        playerData = ScriptDataLoader.GetPlayerData();

        List<QuestData.Quest> ListQuests = this.questData.GetListQuests();

        foreach (QuestData.Quest quest in ListQuests)
        {
            // CanStreamedLevelBeLoaded is false for build indices not in the build settings, so
            // quests without a scene get no button.
            if (SceneExists(quest.BuildNr) == true)
            {
                GameObject ButtonQuest = Instantiate(PrefabButtonQuest);
                ButtonQuest.transform.SetParent(ParentQuestSelection.transform);
                ButtonQuestScript questButtonScript = ButtonQuest.GetComponent<ButtonQuestScript>();
                questButtonScript.Init(quest);
                ListButtonQuests.Add(questButtonScript);
            }            
        }

        UpdateMenu();

        // Runs after all buttons are parented, moving the container to the world origin.
        ParentQuestSelection.transform.position = new Vector3(0, 0, 0);
    }
    
    void UpdateButtonQuests()
    { 
        foreach(ButtonQuestScript script in this.ListButtonQuests)
        {
            script.UpdateButton(questData, Settings);
        }
    }
    void CreateBackground()
    {
        Instantiate(PrefabBackground);
    }

    //Eventlistener
    void UpdateMenu()
    {        
        ToggleSound.isOn = Settings.SoundOn;        
        TextCoins.text = playerData.GetCoins().ToString();
        TextWizardsUsed.text = "Wizards used: " + playerData.GetWizardsUsed().ToString();
        // GetProgress is shown as a percentage, e.g. 40 becomes Progress: 40%.
        TextGameProgress.text = "Progress: " + questData.GetProgress().ToString() + "%";
        UpdateButtonQuests();
    }
    public void SetSound()
    {
        bool value = this.ToggleSound.isOn;
        Settings.SoundOn = value;
        // Saved at once, so the choice survives leaving the menu.
        ScriptDataLoader.SaveSettingsData();
    }    
    void UpdateAppVersion()
    {        
        string AppVersion = "Version: " + Application.version;
        TextAppVersion.text = AppVersion;
    }

    //Purchases
    public void BuyCoins(int value)
    {
        playerData.AddCoins(value);
        ScriptDataLoader.SavePlayerData();
        UpdateMenu();
    }

    //Panel handle
    public void ShowMainPanel()
    {
        // Every Show method hides everything first, so only one panel is visible; only the main
        // panel shows the coins and rating buttons.
        HideAll();
        PanelMain.SetActive(true);
        ButtonGetCoins.SetActive(true);
        ButtonRateUs.SetActive(true);
    }
    void ShowQuestPanel()
    {
        HideAll();
        PanelQuests.SetActive(true);
        ButtonBack.SetActive(true);
        UpdateButtonQuests();
    }
    void ShowSettingPanel()
    {
        HideAll();
        PanelSettings.SetActive(true);
        ButtonBack.SetActive(true);
        UpdateMenu();
    }
    void ShowResetConfirmations()
    {
        HideAll();
        // Unlike the other sub-panels, no back button is shown; the Android back key still returns
        // to the main panel through GoBack.
        PanelConfirmationReset.SetActive(true);
    }
    void ShowInventoryPanel()
    {
        HideAll();
        PanelInventory.SetActive(true);
        ButtonBack.SetActive(true);
        UpdateMenu();
    }
    void ShowHelpPanel()
    {
        HideAll();
        PanelHelp.SetActive(true);
        ButtonBack.SetActive(true);
    }
    void HideAll()
    {
        PanelQuests.SetActive(false);
        PanelMain.SetActive(false);
        PanelSettings.SetActive(false);
        PanelInventory.SetActive(false);
        PanelHelp.SetActive(false);
        PanelConfirmationReset.SetActive(false);
        ButtonBack.SetActive(false);
        ButtonGetCoins.SetActive(false);
        ButtonRateUs.SetActive(false);
    }

    
    public void Quit()
    {
        Application.Quit();        
    }
    //Button EventListener
    public void GoSettings()
    {
        ShowSettingPanel();
    }
    public void GoInventory()
    {
        ShowInventoryPanel();
    }
    public void GoQuests()
    {
        ShowQuestPanel();
    }
    public void GoHelp()
    {
        ShowHelpPanel();
    }
    public void GoReset()
    {
        ShowResetConfirmations();
    }
    public void GoRateUs()
    {        
        Application.OpenURL("market://details?id=com.example.mazegame");
    }
    public void ResetGame()
    {
        print("Print Reset");
        ScriptDataLoader.ResetSettings();
        ScriptDataLoader.ResetPlayerData();
        ScriptDataLoader.ResetQuestData();
        // Reloading the active scene reruns Start, so the menu rebuilds from the freshly reset
        // data.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void UnlockAll()
    {
        // Saved before returning to the main panel; the quest buttons refresh from questData when
        // the quest panel next opens.
        this.questData.SetAllQuestsPlayable();
        this.ScriptDataLoader.SaveQuestData();        
        ShowMainPanel();
    }

    void CheckBackButton()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Android reports the system back button as KeyCode.Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GoBack();
            }
        }
    }
    public void GoToLevel()
    {
        //Go to scene with index 1
        SceneManager.LoadScene(1);
    }
    void GoBack()
    {
        // From any sub-panel, back returns to the main panel; from the main panel it quits the
        // application.
        if (this.PanelMain.activeInHierarchy == false)
        {
            this.ShowMainPanel();
        }
        else
        {
            Quit();
        }

    }
    bool SceneExists(int iBuild)
    {
        return Application.CanStreamedLevelBeLoaded(iBuild);
    }
}
