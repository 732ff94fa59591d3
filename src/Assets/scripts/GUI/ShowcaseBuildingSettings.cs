/*
 * A feed window that lists the orders from the target job's settings and shows no harvest basket.
 * When a dragged recipe passes over a stand, it starts that stand's banner and plays the progress
 * sound.
 */
using Mimenia.SDK.GUI;
using JetBrains.Annotations;
using UnityEngine;
using Mimenia.SDK.Items;
using Mimenia.SDK.Entities;

/// <summary>
/// отображени. витрины, по указанным настройкам
/// </summary>
public class ShowcaseBuildingSettings : UIFeedBase
{
    protected override void SetUIInfo (ref FeedUIResult _info)
    {
		_info.Receipes = targetJob.Settings.GetAllOrders;
		_info.HarvestSprite = null;
    }

    protected override void DragHandle(GameObject _object, int _reciepeId)
    {
        // The hit may be a child of a drag item, so lookups restart from the drag item's own
        // object.
        var drag = _object.GetComponentInParent<DragItemPrefab>();
        if (drag!=null)
            _object = drag.gameObject;
        var barner = _object.GetComponent<LocalSell_StandActivateBarnerScript>();
        if (barner != null)
        {
            // The dragged recipe's item id is written into speedMultiplier before Activate runs.
            barner.speedMultiplier = _object.GetComponentInChildren<ReicpeShowcaseScript>().Data.Item.id;
            barner.Activate();
            AudioController.Play("ProgressBarUse");
        }
    }
}
