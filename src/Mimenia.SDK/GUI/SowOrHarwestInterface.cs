/*
 * A feed window whose basket shows the job settings' collector image. It reacts as a recipe or
 * basket drag passes over entity views. A positive id over an entity of the target's category
 * queues a crafting job once its components are paid for; any other id claims that entity's
 * finished drop. Static events let other code follow the drag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Plugins;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class SowOrHarwestInterface : UIFeedBase
{
    /// <summary>
    /// Raised for each matching entity the drag passes over, before the job or claim is tried.
    /// </summary>
    public static event Action<EntityView> OnDrag;

    /// <summary>
    /// Raised when the recipe drag ends, just before this window closes.
    /// </summary>
    public static event Action OnDragEnd;

	protected override void SetUIInfo (ref FeedUIResult _info)
	{
		_info.HarvestSprite = targetJob.Settings.CollectorImage;
	}

    protected override void ReciepeDragEnd()
    {
        OnDragEnd.Execute();
        Close();
    }

    protected override void DragHandle(GameObject _object, int _reciepeId)
    {
        var view = _object.GetComponent<EntityView>();
      
        if (view == null)
        {
            return;
        }
        // Only entities in the target's category react, but any entity hit still hides the panel
        // and its items.
        if (this.target.EntityData.Category == view.Entity.EntityData.Category)
        {
            OnDrag.Execute(view);

            OnRecieptEnter(_reciepeId, view.Entity);
        }

        HidePanelAndItems();
    }

    void OnRecieptEnter(int id, EntityBase entity)
    {
        // Positive ids are recipes, and anything else is handled as the basket.
        if (id > 0)
        {
            Queue<EntityJob> jobs = entity.GetData<ComponentJobQueueData>().GetJobs();
            if (entity.GetData<ComponentJobQueueData>().Settings== target.GetData<ComponentJobQueueData>().Settings) 
            {
                // A job is queued only while the queue holds no more jobs than its slot count and
                // no drop is waiting. For example, with 3 slots and 3 queued jobs, 3 < 4 lets one
                // more job in.
                if( (jobs == null || jobs.Count < entity.GetData<ComponentJobQueueData>().GetQueueSlots() + 1) &&  !entity.GetData<ComponentJobQueueData>().GotDrop())
                {
                    List<Mimenia.SDK.Items.Item> list = new List<Mimenia.SDK.Items.Item>();
                    List<Mimenia.SDK.Items.Item> componets = ItemDatabase.instance[id].GetRecipe(entity).Components;
                    foreach (Mimenia.SDK.Items.Item value in componets)
                    {
                        // A component equal to the recipe item is skipped only when IsAllSpent
                        // reports true for it. Every other component is charged at its stated
                        // count.
                        if (value.id != id || !EntityFarm.IsAllSpent(value.Data, null))
                        {
                            list.Add(new Mimenia.SDK.Items.Item(value.id, (int)value.Count));
                        }
                    }
                    // The job is added only in the payment's success callback.
                    Payment.Pay(list, StatisticTag.UseOnTap, delegate
                    {
                        AddJob(id, entity);
                    }, null, entity.ViewGameObject, false);
                }
                   
            }
        }
        else
        {
            OnBasketEnter(entity);
        }
    }

    void OnBasketEnter(EntityBase entity)
    {
        var data = entity.GetData<ComponentJobQueueData>();
        if (!data.GotDrop())
        {
            return;
        }
        // If the claim fails, the storage extension window opens.
        bool claimed = data.ClaimDropAll(true);
        if (!claimed)
        {
            UIExtendStorageInterface.Show();

            return;
        }
        
    }

    void AddJob(int id, EntityBase entity)
    {
        entity.GetData<ComponentJobQueueData>().AddJob(ItemDatabase.instance[id]);
       
    }
}
