// Holds stand-ins: Statistics for the analytics service (records nothing), and Polo's advertising banner (the ad network shows none).
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Plugins
{
    /// <summary>The reason of an item change, for analytics.</summary>
    public enum StatisticTag
    {
        NONE = 0,
        TUTORIAL,
        Exp,
        PURCHASE,
        SLOTBUY,
        STORAGEEXTEND,
        UseOnTap,
        SpeedUp,
        Boat,
        DEATH,
        REFRESH,
        RecipeCost,
        STARTPORTSUMMON,
        TradingPostReRoll,
        AborigenTimeSpeedUp,
    }

    /// <summary>Stand-in for the analytics service: records nothing.</summary>
    public static class Statistics
    {
        public static void VoteRequest()
        {
        }

        public static void VoteFollow()
        {
        }
    }

    /// <summary>The roulette state; the names are also locale keys ("roulete_" + state).</summary>
    public enum PoloState
    {
        roll,
        getprize,
        wait,
    }

    /// <summary>
    /// The fortune wheel: a roll sets the award (SetBonus), AddItems gives it multiplied, then the wheel waits for a new roll.
    /// A new roll is offered through an advertising banner (ShowBanner); the ad network is a stand-in that shows none.
    /// </summary>
    public static class Polo
    {
        public static PoloState state = PoloState.roll;
        public static Item awardItem;
        public static int multiplier = 1;

        public static void SetBonus(Item item)
        {
            awardItem = item;
            state = PoloState.getprize;
        }

        public static void AddItems()
        {
            if (awardItem != null)
                Player.Current.Items.AddItem(awardItem.id, GetMuxCount(awardItem), null, StatisticTag.NONE, ProcessMethod.NoCheck);
            awardItem = null;
            state = PoloState.wait;
        }

        public static void ShowBanner()
        {
            Debug.Log("Polo: no advertising network, no banner shown");
        }

        public static int GetMuxCount(Item item)
        {
            return item.Count * multiplier;
        }
    }
}
