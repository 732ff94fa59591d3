using System.Collections.Generic;
using Mimenia.SDK.Items;

/// <summary>
/// Reward icons flying to the HUD counters.
/// </summary>
public static class UIRewards
{
    /// <summary>
    /// The caller has added the rewards already; the flight is art only, the counters update from the item events.
    /// </summary>
    public static void ShowRewardObjects(List<Item> rewards)
    {
    }
}
