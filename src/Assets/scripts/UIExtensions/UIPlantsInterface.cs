/*
 * Panel for plant entities that reacts to items dragged onto targets. SetUIInfo checks the target:
 * a dead plant offers its required item as the only recipe, and a plant with a drop shows the
 * harvest sprite. DragHandle then uses the isDead flag. A dead plant that cannot be collected for
 * free is collected after paying for one required item. Any other drop claims a table item whose
 * tags match the plant group.
 */
using System.Collections.Generic;
using UnityEngine;
using Mimenia.SDK.Plugins;
using Mimenia.SDK.GUI;
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Mimenia.SDK.Entities;

public class UIPlantsInterface : UIFeedBase {

    bool isDead;
    int itemGroup;

    protected override void DragHandle(GameObject _object, int _reciepeId) {
        HidePanelAndItems();
        var plant = CheckPlantTargets(_object);
        if (plant != null && plant.IsDead && isDead) {
            if (!plant.Collect(false)) {
                Payment.Pay(new List<Item> { new Item(plant.ItemRequired, 1) }, StatisticTag.DEATH, () => { 
                    plant.Collect(true);
                }, null, plant.ViewGameObject, true);
                Close();
            }
        }
        else {
            var tableItem = _object.GetComponent<TableItem>();
            // Claims only when the item's tag mask shares a bit with itemGroup: 0b0110 & 0b0100 =
            // 4 > 0 passes, while 0b0010 & 0b0100 = 0 fails.
            if (tableItem != null && (tableItem.Drop.AsItem.TagMask & itemGroup) > 0)
                tableItem.TryClaim();
        }
    }

    /// <summary>
    /// Collects entities of the same category and recipe tag mask, and puts `_entity` first. The
    /// array is sized before the removal: with 3 matches including the target, it has 3 slots, with
    /// the target at 0 and the other two at 1 and 2.
    /// </summary>
    protected override void SetTargets(EntityBase _entity) {
        var entities = Player.Current.Entities.GetEntities(_entity.EntityData.Category, _entity.GetData<ComponentJobQueueData>().Settings.RecipeList[0].Item.Data.TagMask);
        targets = new EntityBase[entities.Count];
        entities.Remove(_entity);
        targets[0] = _entity;
        for (var i = 0; i < entities.Count; i++) 
            targets[i + 1] = entities[i];
    }

    /// <summary>
    /// Casts each target to EntityPlant and returns the one whose view is the dragged object.
    /// </summary>
    EntityPlant CheckPlantTargets(GameObject _object) {
        foreach (var t in targets) {
            var entity = (EntityPlant)t;
            if (t.ViewGameObject == _object)
                return entity;
        }
        return null;
    }

    protected override void SetUIInfo(ref FeedUIResult _info) {
        // itemGroup stores the first recipe's tag mask, which DragHandle tests table items
        // against.
        itemGroup = target.GetData<ComponentJobQueueData>().Settings.RecipeList[0].Item.Data.TagMask;

        var plant = (EntityPlant)target;

        if (plant.IsDead) {
            _info.Receipes = new List<ItemCraftData>(1) { new ItemCraftData(new Item(plant.ItemRequired, 1)) };
            _info.Receipes[0].Item = new Item(plant.ItemRequired, 1);
            isDead = true;
        }
        else if (targetJob.GotDrop()) {
            _info.HarvestSprite = targetJob.Settings.CollectorImage;
            isDead = false;
        }
        ShowPanel(false);
    }

    /// <summary>
    /// Opens the window before Init so that Init runs on an open window.
    /// </summary>
    public static void Show(EntityBase entity) {
        GUIManager.Instanse.GetWindow<UIPlantsInterface>().Open();
        GUIManager.Instanse.GetWindow<UIPlantsInterface>().Init(entity);
    }
}
