/*
 * Feed panel for the animals of one yard, built on SowOrHarwestInterface. SetTargets turns a yard,
 * or an animal belonging to a yard, into all of that yard's units. SetUIInfo scans their job
 * queues for waiting drops, idle animals and the job nearest completion. The resulting
 * basketActive and foodActive flags are read by InitBasket, InitReciept and UpdateUI. Ending a
 * recipe drag closes the panel and reopens it for the same target so it reflects the new state.
 */
using UnityEngine;
using System.Collections.Generic;

using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.GUI;
using Mimenia.SDK.Items;

public class UIFeedAnimalInterface : SowOrHarwestInterface
{
    /// <summary>
    /// Both flags start true until SetDropAndReciept overwrites them.
    /// </summary>
    bool basketActive = true;
    bool foodActive = true;

    protected override void HidePanelAndItems()
    {
        UIProgressInterface.CloseFeedBase();
        base.HidePanelAndItems();
    }

    protected override void SetTargets(EntityBase _entity)
    {
        EntityYard yard = _entity as EntityYard;
        // An entity that is neither a yard nor an animal becomes the single target, and targets is
        // left as it was.
        if (yard == null)
        {
            EntityAnimal animal = _entity as EntityAnimal;
            if (animal == null)
            {
                target = _entity;
                return;
            }
            else
            {
                yard = animal.Yard;
            }
        }

        // An animal without a yard, or a yard with no units, closes the panel.
        if (yard == null || yard.Units.Count == 0)
        {
            Close();
            return;
        }

        targets = new EntityBase[yard.Units.Count];
        // Units are copied into targets at the same indices.
        for (int i = yard.Units.Count-1;i>=0; --i)
        {
            targets[i] = yard.Units[i];
        }
    }

    protected override void InitReciept(List<ItemCraftData> _reciept)
    {
        // Indices start at 1 because element 0 holds the basket.
        _reciept.Sort();

        int index = 1;
        foreach (ItemCraftData recipe in _reciept)
        {
            List<Item> components = recipe.Components;
            var reciept_component = getRecieptItems.getElement(index, true, true).GetComponent<SowItemPrefab>();
            // A recipe with no components uses its own item as the displayed resource. Otherwise
            // its first component is the resource and the recipe item is the product.
            reciept_component.Init(components.Count == 0 ? recipe.Item.id :components[0].id, 
                recipe.Item.id, target, foodActive);

            // Every recipe item is placed at position [0] of the two-item layout, and the basket
            // takes [1].
            reciept_component.transform.localPosition =
                UIFeedBase.GetPosition(UIFeedBase.ItemCount.Two)[0];
            index++;
        }
    }

    protected override void InitBasket(Sprite _spr)
    {
        var component = getRecieptItems.getElement(0, true, true).GetComponent<SowItemPrefab>();
        var category = target.EntityData.Category;
        component.Init(_spr, category, basketActive);
        component.transform.localPosition = 
            UIFeedBase.GetPosition(UIFeedBase.ItemCount.Two)[1];
    }

    protected void SetDropAndReciept(ref UIFeedBase.FeedUIResult _info, bool gotFree, bool gotDrops)
    {
        // The basket is enabled when any queue has a drop, and food when any queue is idle.
        basketActive = gotDrops;
        foodActive = gotFree;



        _info.HarvestSprite = targetJob.Settings.CollectorImage;
        _info.Receipes = targetJob.Settings.RecipeList;
    }

    protected override bool UseMultiraycast()
    {
        return true;
    }

    protected override void ReciepeDragEnd()
    {
        UIProgressInterface.CloseFeedBase();
        Close();
        // The drag handlers are removed before Show runs again for the same target.
        UIEventManager.onReciepeDragEnd -= ReciepeDragEnd;
        UIEventManager.onReciepeDragStart -= ReciepeDragStart;
        Show(target);
    }

    protected override void SetUIInfo(ref UIFeedBase.FeedUIResult _info)
    {
        bool gotFree = false;
        bool gotDrops = false;

        ComponentJobQueueData closeToHarvest = null;
        int bestTimer = int.MaxValue;

        // Queues with a drop are skipped for timing. For queues holding a drop, a 30 s job, a 12 s
        // job and no job, gotDrops and gotFree are both true and the 12 s queue is chosen.
        foreach (var queue in targetJobs)
        {
            if (queue.GotDrop())
            {
                gotDrops = true;
            }
            else
            {
                var currentJob = queue.GetCurrentJob();
                if (currentJob != null)
                {
                    if (currentJob.Timer < bestTimer)
                    {
                        closeToHarvest = queue;
                        bestTimer = currentJob.Timer;
                    }
                }
                else
                    gotFree = true;
            }
        }

        SetDropAndReciept(ref _info, gotFree, gotDrops);

        UIProgressInterface.HideTitle();
        // Stays null when no unit has a running job without a drop.
        _info.ProgressbarTarget = closeToHarvest;
    }

    protected override void UpdateUI(bool _noclose = false)
    {
        // The base class receives true whenever the basket or food is active, whatever argument
        // was passed in.
        base.UpdateUI(basketActive || foodActive);
        UIProgressInterface.HideTitle();
        ShowPanel(true);
    }

    public static void Show(EntityBase entity)
    {
        GUIManager.Instanse.GetWindow<UIFeedAnimalInterface>().Open();
        GUIManager.Instanse.GetWindow<UIFeedAnimalInterface>().Init(entity);
    }

    public void OnDisable()
    {
        // Removing a handler that is not subscribed does nothing, so unsubscribing in OnDisable,
        // OnHide and ReciepeDragEnd does no harm.
        UIEventManager.onReciepeDragStart -= ReciepeDragStart;
        UIEventManager.onReciepeDragEnd -= ReciepeDragEnd;
    }

    public override void OnHide()
    {
        UIEventManager.onReciepeDragStart -= ReciepeDragStart;
        UIEventManager.onReciepeDragEnd -= ReciepeDragEnd;
        base.OnHide();
    }
}
