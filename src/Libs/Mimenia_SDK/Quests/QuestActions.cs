/*
 * Holds data for quest logic: an objective's owner and hint, an entity to build, a list of clicker
 * type ids, and an Item.
 */
using System.Collections.Generic;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;

namespace Mimenia.SDK
{
    public class QuestActions
    {
        public class Objective
        {
            public object Owner;
            public string Hint;
        }
    }

    public class QuestLogicBuild
    {
        public EntityData Data;
    }

    public class QuestLogicUseClicker
    {
        public List<int> ClickerTypes = new List<int>();
    }

    public class QuestLogicUseRecipe
    {
        public Item Item;
    }
}
