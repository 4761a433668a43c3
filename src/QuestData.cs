/*
 * Serializable quest list saved by DataLoaderScript, with lookups by quest number, by scene build
 * index and by next build index, plus a completion percentage. Lookups scan the list in order and
 * return the first match or null, so a later entry with a duplicate number or build is never
 * found.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class QuestData
{

    //Quests
    private List<Quest> ListQuests; 


    public QuestData()
    {

        ListQuests = new List<Quest>();

    }

 


    // ************QUEST******************

    public void CreateQuest(int SceneBuild,int QuestNr, int Reward, bool playable, bool FullVersionOnly)
    {
        // New quests start not accomplished, with a best time of 0.
        Quest q = new Quest(SceneBuild, QuestNr, Reward, playable, FullVersionOnly, false, 0f);
        ListQuests.Add(q);
    }

    public void AddQuest(Quest q)
    {
        ListQuests.Add(q);
    }

    public void RemoveQuest(Quest q)
    {

        ListQuests.Remove(q);
    }

    public Quest GetQuestByNumber(int QuestNr)
    {
        foreach (Quest Q in ListQuests)
        {
            if (Q.QuestNumber == QuestNr)
            {
                return Q;
            }
        }

        return null;
    }



    public Quest GetQuestByBuild(int Build)
    {
        foreach (Quest Q in ListQuests)
        {
            if (Q.BuildNr == Build)
            {
                return Q;
            }
        }

        return null;
    }

    /// <summary>
    /// Next means the quest whose build index is one higher, so build 4 leads to build 5. It
    /// returns null after the last build or where builds have a gap.
    /// </summary>
    public Quest GetNextQuest(Quest quest)
    {

       int FirstBuildOfLevel = quest.BuildNr;
       int NextBuild = FirstBuildOfLevel + 1;

        foreach (Quest Q in ListQuests)
        {
            if (Q.BuildNr == NextBuild)
            {
                return Q;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the internal list itself, so callers' changes alter this QuestData.
    /// </summary>
    public List<Quest> GetListQuests()
    {
        return ListQuests;
    }


    /// <summary>
    /// Quest defines no Equals, so Contains matches only the same instance, not a quest with
    /// identical fields.
    /// </summary>
    public bool ContainsQuest(Quest q)
    {

        if (ListQuests.Contains(q))
        {
            return true;
        }

        return false;
    }


   public void SetAllQuestsPlayable()
    {

        foreach (Quest Q in ListQuests)
        {

            Q.Playable = true;

        }
    }

    /// <summary>
    /// Integer division truncates before rounding, so 2 of 3 accomplished gives 200 / 3 = 66, not
    /// 67. An empty list returns 0 instead of dividing by zero.
    /// </summary>
    public int GetProgress()
    {
        int allquestssum = ListQuests.Count;
        int accomplishedquestssum = 0;

        if (allquestssum == 0)
        {
            return 0;
        }

        foreach(Quest Q in ListQuests)
        {
            if (Q.Accomplished)
            {
                accomplishedquestssum++;
            }
        }

        int progress = Mathf.RoundToInt(accomplishedquestssum * 100 / allquestssum);

        return progress;
    }


    // ********************************Quest CLASS************************
    [System.Serializable]
    public class Quest
    {
        /// <summary>
        /// Scene build index that ButtonQuestScript loads for this quest.
        /// </summary>
        public int BuildNr;
        public int QuestNumber;
        public int Reward;
        public bool Playable;
        public bool FullVersionOnly;
        public bool Accomplished;
        public float BestTime;

        public Quest(int Build, int QuestNr, int Reward, bool playable, bool Full, bool missionAccomplished, float BestTime)
        {
                BuildNr = Build;
                QuestNumber = QuestNr;
                this.Reward = Reward;
                Playable = playable;
                FullVersionOnly = Full;
                Accomplished = missionAccomplished;
                this.BestTime = BestTime;
        }
    }
}
