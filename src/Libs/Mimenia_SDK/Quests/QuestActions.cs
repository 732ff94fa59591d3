using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;

namespace Mimenia.SDK
{
    /// <summary>The quest objective model behind the quest hint window.</summary>
    public class QuestActions
    {
        public class Objective
        {
            /// <summary>The quest logic that owns the objective (QuestLogicUseRecipe, QuestLogicBuild or QuestLogicUseClicker).</summary>
            public object Owner;
            public string Hint;
        }
    }

    /// <summary>Quest logic "build an entity".</summary>
    public class QuestLogicBuild
    {
        public EntityData Data;
    }

    /// <summary>Quest logic "tap clickers" of the given clicker types.</summary>
    public class QuestLogicUseClicker
    {
        public List<int> ClickerTypes = new List<int>();
    }

    /// <summary>Quest logic "produce a recipe".</summary>
    public class QuestLogicUseRecipe
    {
        public Item Item;
    }
}
