/*
 * Fills the current job item and the four queue slots from a ComponentJobQueueData. It also
 * answers nextSlot, the item where a newly added job would appear. FactoryInterface calls Init
 * again on every queue change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mimenia.SDK;
using Mimenia.SDK.Entities;

public class TaskPanel : MonoBehaviour
{
    [SerializeField]
    private TaskItem currentItem;
    [SerializeField]
    private TaskItem[] slots = new TaskItem[4];
    
    public void Init(ComponentJobQueueData jobData)
    {
        gameObject.SetActive(true);
        var availableSlots = jobData.GetQueueSlots();
        // Slot counts of 5 or more are capped at 4, e.g. 6 becomes 4 with every slot open.
        if (availableSlots >= 5)
            availableSlots = 4;
        for (var i = 0; i < slots.Length; i++)
        {
            if (i < availableSlots)
            {
                slots[i].OpenSlot(true);
            }
            else
            {
                // Locked slot i shows the price of slot number i+1, e.g. slots[2] asks
                // SlotPrice(3).
                slots[i].OpenSlot(false, jobData.SlotPrice(i+1));
            }
        }

        // The jobs are copied into a new queue so that dequeuing here leaves jobData's own queue
        // untouched.
        var jobs = jobData.GetJobs() != null ? new Queue<EntityJob>(jobData.GetJobs()) : null;

        if (jobs != null && jobs.Count > 0)
        {
            // The first job becomes current and the rest fill the slots in order. With 3 jobs,
            // slots 0 and 1 get icons, and slot 2 is set empty if open or cleared if locked.
            currentItem.InitCurrentJob(jobs.Dequeue());
            foreach(var slot in slots)
            {
                if (jobs.Count > 0)
                {
                    slot.InitNextJobs(jobs.Dequeue().ID);
                }
                else if (slot.open)
                {
                    slot.Empty = true;
                }
                else
                {
                    slot.Clear();
                }
            }

        }
        else
        {
            currentItem.Empty = true;
            foreach (var slot in slots)
            {
                if (slot.open)
                {
                    slot.Empty = true;
                }
                else
                {
                    slot.Clear();
                }
            }
        }
    }

    public TaskItem nextSlot()
    {
        // The current item comes first, then the first slot that is both open and empty. Null
        // means the queue is full.
        if (currentItem.Empty)
            return currentItem;

        foreach (var slot in slots)
            if (slot.Empty && slot.open)
                return slot;

        return null;
    }
}
