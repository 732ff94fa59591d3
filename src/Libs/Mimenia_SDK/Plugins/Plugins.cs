// Holds stand-ins: Statistics for the analytics service (records nothing), and Polo's advertising banner (the ad network shows none).
using Mimenia.SDK.Items;
using UnityEngine;

namespace Mimenia.SDK.Plugins
{
    /// <summary>
    /// NONE is 0 and the other tags follow in order from 1, so inserting a member shifts the
    /// numbers of all later ones.
    /// </summary>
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

    public static class Statistics
    {
        public static void VoteRequest()
        {
        }

        public static void VoteFollow()
        {
        }
    }

    public enum PoloState
    {
        roll,
        getprize,
        wait,
    }

    public static class Polo
    {
        /// <summary>
        /// state moves from roll to getprize in SetBonus and to wait in AddItems.
        /// </summary>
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
            // The prize goes to Player.Current without capacity checks, so a current player must
            // exist whenever an award is set.
            if (awardItem != null)
                Player.Current.Items.AddItem(awardItem.id, GetMuxCount(awardItem), null, StatisticTag.NONE, ProcessMethod.NoCheck);
            // The award is cleared and the state set to wait even when there was nothing to add.
            awardItem = null;
            state = PoloState.wait;
        }

        public static void ShowBanner()
        {
            Debug.Log("Polo: no advertising network, no banner shown");
        }

        public static int GetMuxCount(Item item)
        {
            // The count is scaled by the shared multiplier, e.g. 3 items with multiplier 2 give 6.
            return item.Count * multiplier;
        }
    }
}
