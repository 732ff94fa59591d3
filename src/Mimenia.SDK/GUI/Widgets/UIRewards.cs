/*
 * Accepts a list of reward items and shows nothing.
 */
using System.Collections.Generic;
using Mimenia.SDK.Items;

public static class UIRewards
{
    public static void ShowRewardObjects(List<Item> rewards)
    {
    }
}
