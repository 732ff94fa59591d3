/*
 * A repeating reward entity, exposed through Current. Each claim of its drop starts a new timed
 * job, plays the growing animation and switches on every UIMoneyTreeButton. Current is cleared on
 * destroy only if it still points to this entity.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;

public class EntityDaily : EntityBase
{
    public static EntityDaily Current { get; private set; }

    ComponentJobQueueData jobs;

    public EntityJob CurrentJob { get { return jobs.GetCurrentJob(); } }

    protected override void Init()
    {
        base.Init();
        Current = this;
        jobs = GetData<ComponentJobQueueData>();
        // Each claimed drop starts the next cycle.
        jobs.OnDropClaimed += (_data, _job) => Grow();
    }

    public override void Start()
    {
        base.Start();
        // If a drop is still waiting at Start, growing waits until it is claimed.
        if (!jobs.GotDrop()) Grow();
    }

    void Grow()
    {
        if (!jobs.GotJob())
        {
            // The defaults are item 1, count 10 and time 86400; a job is added only when none is
            // queued.
            jobs.AddJob((int)FilterValues.GetValue(EntityData, "reward", 1), (int)FilterValues.GetValue(EntityData, "count", 10), (int)FilterValues.GetValue(EntityData, "time", 86400));
            PlayGrowAnim(MoneyTreeState.Growing);
        }
        // Resources.FindObjectsOfTypeAll also returns inactive objects, so hidden buttons are
        // switched on as well.
        foreach (var button in Resources.FindObjectsOfTypeAll<UIMoneyTreeButton>()) button.Active = true;
    }

    public void PlayGrowAnim(MoneyTreeState _state)
    {
        var animator = ViewGameObject != null ? ViewGameObject.GetComponentInChildren<Animator>() : null;
        // The trigger name is the enum member's name, such as "Growing".
        if (animator != null) animator.SetTrigger(Animator.StringToHash(_state.ToString()));
    }

    public override void Destroy(bool _isClearing = false, bool _removeViewObject = true)
    {
        if (Current == this) Current = null;
        base.Destroy(_isClearing, _removeViewObject);
    }
}
