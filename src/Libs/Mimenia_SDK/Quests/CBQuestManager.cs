/*
 * CBQuestManager holds several named quest lists, each with the index of its current quest, and
 * saves only those indices by list name; Begin raises the static OnQuestPending for the current
 * quest while any remain.
 */
using System;
using System.Collections.Generic;
using Prime31;

[Serializable]
public class QuestData
{
    public string name;
}

public class CBQuestManager : Mimenia.SDK.PlayerStored
{
    public const string NameShort = "cbq", NameFull = "Quests";

    public static event Action<QuestData> OnQuestPending;

    [Serializable]
    public class QuestList
    {
        public string name;
        public List<QuestData> quests = new List<QuestData>();
        public int current;

        public void Begin(bool _restart)
        {
            // Restarting sets the index back to the first quest; an index past the end raises no
            // event.
            if (_restart) current = 0;
            if (current < quests.Count && OnQuestPending != null) OnQuestPending(quests[current]);
        }
    }

    public List<QuestList> questLists = new List<QuestList>();

    public IEnumerable<QuestList> AllQuests { get { return questLists; } }

    public override JsonObject Serialize()
    {
        JsonObject data = new JsonObject();
        foreach (QuestList list in questLists)
            data[list.name] = list.current;
        return data;
    }

    public override void Deserialize(JsonObject _data)
    {
        foreach (QuestList list in questLists)
            list.current = JSONHelper.Get(_data, list.name, 0);
    }
}
