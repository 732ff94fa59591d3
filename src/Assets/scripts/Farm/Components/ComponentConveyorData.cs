/*
 * Adds each reward item to the player's items one by one, then shows the whole list in the rewards
 * UI. A null or empty list does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentConveyorData : Mimenia.SDK.Entities.ComponentConveyorData {



    public static void DropReward(List<Mimenia.SDK.Items.Item> rewards) {
        if (rewards == null || rewards.Count < 1) {
            return;
        }

        for (int i = 0; i < rewards.Count; i++) {
            Mimenia.SDK.Items.PlayerItems.AddItems(rewards [i]);
           
        }

        UIRewards.ShowRewardObjects(rewards);
    }
}
