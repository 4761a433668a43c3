/*
 * Drives one quest selection button. Init shows a quest's number and best time and makes a click
 * load that quest's scene by build index. UpdateButton later enables or disables the button from
 * the current quest data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonQuestScript : MonoBehaviour {

    public Text TextNumber;
    public Text TextBestTime;
    public GameObject ImageChecked;
    

    
    int BuildNr;

    Button button;

    /// <summary>
    /// Must run before UpdateButton or GoToScene, which rely on the Button and BuildNr cached here.
    /// </summary>
    public void Init(QuestData.Quest quest)
    {

        TextNumber = GetComponentInChildren<Text>();

        button = GetComponent<Button>();
        button.onClick.AddListener(GoToScene);

        TextNumber.text = quest.QuestNumber.ToString();
        TextBestTime.text = GetStringMMss(quest.BestTime);

        BuildNr = quest.BuildNr;

        ImageChecked.SetActive(false);

        Resize();

    }

    private void Resize()
    {

        gameObject.transform.localScale = new Vector3(1f, 1f, 1);

    }
    
    public void GoToScene()
    {

        SceneManager.LoadScene(BuildNr);


    }


    /// <summary>
    /// Only a playable quest keeps the button clickable with its texts shown. The check mark is
    /// switched on for accomplished quests and is never switched off here.
    /// </summary>
    public void UpdateButton(QuestData questData,SettingsData settings)
    {
        bool TextActive = false;

        QuestData.Quest Q = questData.GetQuestByBuild(BuildNr);

        bool playable = Q.Playable;
        bool accomplished = Q.Accomplished;

 
 


        if (playable)
        {
          
                TextActive = true;
                
        }

        if (accomplished)
        {
            ImageChecked.SetActive(true);
        }

        SetButtonActive(TextActive);

    }

    private void SetButtonActive(bool b)
    {

        button.interactable = b;
        TextNumber.gameObject.SetActive(b);
        TextBestTime.gameObject.SetActive(b);

    }

    /// <summary>
    /// For example, 125.7 seconds gives floor(2.09) = 2 and floor(5.7) = 5, so "02:05".
    /// </summary>
    public string GetStringMMss(float sec)
    {
        string minutes = Mathf.Floor(sec / 60f).ToString("00");
        string seconds = Mathf.Floor(sec % 60f).ToString("00");
        return minutes + ":" + seconds;
    }
}
