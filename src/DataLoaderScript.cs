/*
 * Keeps player, quest and settings data in memory and saves each to its own .dat file under
 * Application.persistentDataPath with BinaryFormatter. Init loads the three in turn. A missing
 * file yields null and is replaced by fresh defaults that are written at once; quest defaults are
 * built from the AssetQuests text. The Get methods return the live objects, so callers change them
 * in place and then call the matching Save method. Reading goes through SaveDataBinder, which
 * accepts only the save data types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class DataLoaderScript : MonoBehaviour
{


    /// <summary>
    /// Comma-separated quest table; LoadQuestDataFromFile turns its rows into quests.
    /// </summary>
    public TextAsset AssetQuests;

    private PlayerData playerData;
    private QuestData questData;
    private SettingsData settingsData;



    /// <summary>
    /// Base names only; every read and write appends ".dat" and combines the result with
    /// Application.persistentDataPath.
    /// </summary>
    private string FileNamePlayer = "Player";
    private string FileNameQuestData = "QuestData";
    private string FileNameSettingsData = "SettingsData";

    /// <summary>
    /// Must run before any Get method, which otherwise returns null.
    /// </summary>
    public void Init()
    {
        InitPlayer();
        InitQuestData();
        InitSettingsData();
    }

    //***********SETTINGS*************

    private void InitSettingsData()
    {
        settingsData = LoadSettings();
        if (settingsData == null)
        {
            ResetSettings();
        }
    }

    //***********PLAYER*************

    private void InitPlayer()
    {
        playerData = LoadPlayerData();
        if (playerData == null)
        {
            ResetPlayerData();
        }
    }

    //***********QUESTS*************

    private void InitQuestData()
    {
        questData = LoadQuestData();
        if (questData == null)
        {
            ResetQuestData();
        }
    }

    private PlayerData LoadPlayerData()
    {
        // Returns null when the file does not exist, which InitPlayer takes as the cue to reset. A
        // file holding types outside SaveDataBinder's list makes Deserialize throw instead.
        PlayerData PD = null;
        string fileName = FileNamePlayer + ".dat";
        if (DoesFileExist(fileName))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Path.Combine(Application.persistentDataPath, fileName), FileMode.Open);
            PD = (PlayerData)bf.Deserialize(file);
            file.Close();
        }
        else
        {
            print("error playerdata" + fileName);
        }

        return PD;
    }

    public void ResetPlayerData()
    {
        // New players begin with 500 coins, and the fresh data is saved at once so the next launch
        // finds the file.
        int StartCoins = 500;
        playerData = new PlayerData(StartCoins);
        SavePlayerData();
    }

    public void SavePlayerData()
    {

        WritePlayerData();
    }

    private void WritePlayerData()
    {


        string fileName = FileNamePlayer + ".dat";
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file;

        // The file is created on the first save and opened again on later saves.
        if (DoesFileExist(fileName))
        {
            file = File.Open(Path.Combine(Application.persistentDataPath, fileName), FileMode.Open);
        }
        else
        {
            file = File.Create(Path.Combine(Application.persistentDataPath, fileName));
        }

        bf.Serialize(file, playerData);
        file.Close();
    }


    private QuestData LoadQuestData()
    {
        print("Print Load Quest Data");
        QuestData QD = null;
        string fileName = FileNameQuestData + ".dat";
        if (DoesFileExist(fileName))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Path.Combine(Application.persistentDataPath, fileName), FileMode.Open);
            QD = (QuestData)bf.Deserialize(file);
            file.Close();
        }
        else
        {
            print("error quest data" + fileName);
        }
        return QD;
    }

    public void ResetQuestData()
    {
        print("reset quest data");
        questData = new QuestData();

        // A reset rebuilds every quest from the asset, so all saved progress is replaced by the
        // asset flags, with Accomplished false and BestTime 0.
        questData = LoadQuestDataFromFile();

        WriteQuestData();
    }

    /// <summary>
    /// Splits the asset on newlines and skips index 0 and empty lines. Columns are build index,
    /// quest number, type, reward, playable and full-version flag. Example:
    /// "3,2,quest,50,true,false" makes a quest for build 3, number 2, reward 50, playable and not
    /// full-version-only. A non-numeric number or a flag other than true/false makes Parse throw.
    /// </summary>
    private QuestData LoadQuestDataFromFile()
    {

        string str = AssetQuests.ToString();
        string[] data = str.Split('\n');

        QuestData QD = new QuestData();

        for (int i = 1; i < data.Length; i++)
        {


            string line = data[i];

            if (line == string.Empty)
            {
                continue;
            }

            string[] temp = line.Split(',');

            string type = temp[2];


            // Rows of any other type are skipped; a row with fewer than three fields throws at
            // temp[2].
            if (!type.Equals("quest"))
            {
                continue;
            }


            int buildNr = int.Parse(temp[0]);
            int missionNr = int.Parse(temp[1]);
            int reward = int.Parse(temp[3]);
            bool playable = bool.Parse(temp[4]);
            bool full = bool.Parse(temp[5]);

            QD.CreateQuest(buildNr,missionNr, reward, playable, full);

        }


        return QD;

    }


    /// <summary>
    /// Merges the asset into the saved quests. Quests that ContainsQuest does not find in the saved
    /// list are added, saved quests it does not find in the asset are removed, and the result is
    /// written.
    /// </summary>
    private void LoadNewQuestData()
    {
        QuestData QD = LoadQuestDataFromFile();

        List<QuestData.Quest> NewQuests = new List<QuestData.Quest>();
        List<QuestData.Quest> OldQuests = new List<QuestData.Quest>();


        // loading new quests and old quests which were removed from asset to player

        foreach (QuestData.Quest Q in QD.GetListQuests())
        {
            if (questData.ContainsQuest(Q) == false)
            {
                NewQuests.Add(Q);

            }
        }

        foreach (QuestData.Quest Q in questData.GetListQuests())
        {
            if (QD.ContainsQuest(Q) == false)
            {
                OldQuests.Add(Q);
            }
        }

        // Changes are applied only after both scans, because altering questData's list inside its
        // own foreach would throw.
        foreach (QuestData.Quest Q in NewQuests)
        {
            questData.AddQuest(Q);
        }

        foreach (QuestData.Quest Q in OldQuests)
        {
            questData.RemoveQuest(Q);
        }

        WriteQuestData();
    }



    public void SaveQuestData()
    {

        WriteQuestData();
    }

    /// <summary>
    /// Writes the current questData to its file, creating the file if it does not yet exist.
    /// </summary>
    private void WriteQuestData()
    {

        string fileName = FileNameQuestData + ".dat";
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file;

        if (DoesFileExist(fileName))
        {
            file = File.Open(Path.Combine(Application.persistentDataPath, fileName), FileMode.Open);
        }
        else
        {
            file = File.Create(Path.Combine(Application.persistentDataPath, fileName));
        }

        bf.Serialize(file, questData);
        file.Close();
    }



    /// <summary>
    /// Returns the stored object itself; edits reach disk only after SaveSettingsData.
    /// </summary>
    public SettingsData GetSettings()
    {
        return settingsData;
    }

    public QuestData GetQuestData()
    {
        return questData;
    }

    public PlayerData GetPlayerData()
    {
        return playerData;
    }



    /// <summary>
    /// Works like LoadPlayerData; a null result makes InitSettingsData reset.
    /// </summary>
    private SettingsData LoadSettings()
    {
        SettingsData SD = null;
        string fileName = FileNameSettingsData + ".dat";
        if (DoesFileExist(fileName))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            FileStream file = File.Open(Path.Combine(Application.persistentDataPath, fileName), FileMode.Open);
            SD = (SettingsData)bf.Deserialize(file);
            file.Close();
        }
        else
        {
            print("error settings" + fileName);
        }

        return SD;
    }

    public void ResetSettings()
    {
        // Default settings have sound off.
        settingsData = new SettingsData();
        WriteSettingsData();
    }

    public void SaveSettingsData()
    {

        WriteSettingsData();
    }

    private void WriteSettingsData()
    {


        string fileName = FileNameSettingsData + ".dat";
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file;

        if (DoesFileExist(fileName))
        {
            file = File.Open(Path.Combine(Application.persistentDataPath, fileName), FileMode.Open);
        }
        else
        {
            file = File.Create(Path.Combine(Application.persistentDataPath, fileName));
        }

        bf.Serialize(file, settingsData);
        file.Close();
    }



    //*************FILE REQUESTS**************

    private bool DoesFileExist(string s)
    {
        if (File.Exists(Path.Combine(Application.persistentDataPath, s)))
        {
            return true;
        }

        else
        {
            return false;
        }

    }

    // Only the save data types may be read back from the files.
    private class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// A serialized List&lt;Quest&gt; stores its items as a Quest array, so the list type and
        /// the array type must be allowed alongside the three save classes.
        /// </summary>
        private static readonly HashSet<Type> AllowedTypes = new HashSet<Type>
        {
            typeof(PlayerData),
            typeof(QuestData),
            typeof(QuestData.Quest),
            typeof(QuestData.Quest[]),
            typeof(List<QuestData.Quest>),
            typeof(SettingsData)
        };

        /// <summary>
        /// Resolves the recorded name within its assembly. It throws SerializationException for a
        /// type that is not found or not in AllowedTypes, so Deserialize stops rather than building
        /// any other object.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);

            if (type == null || !AllowedTypes.Contains(type))
            {
                throw new SerializationException("Unexpected type in save data: " + typeName);
            }

            return type;
        }
    }
}
