/*
 * A construction-site entity. It runs a timed placeholder job and, once that job finishes,
 * replaces itself with the entity it builds. The job yields a drop with no item; opening the site
 * while that drop waits performs the swap and raises OnGlobalBuilt.
 */
using System;
using Mimenia.SDK.Entities;

public class EntityBuilder : EntityBase
{
    public static event Action<EntityBase, bool> OnGlobalBuilt;

    ComponentJobQueueData jobs;

    protected override void Init()
    {
        base.Init();
        jobs = GetData<ComponentJobQueueData>();
        GetData<ComponentMapObjectData>().OnSelectFirst += _open =>
        {
            if (_open && jobs.GotDrop()) OpenUp();
            // Opening with a drop waiting performs the swap; the handler returns true only when
            // opened with no drop.
            return _open && !jobs.GotDrop();
        };
    }

    public override void Start()
    {
        base.Start();
        if (!jobs.GotJob() && !jobs.GotDrop())
        {
            // Item ID -1 and count 0 make a pure timer; its length comes from the "time" value,
            // default 60.
            jobs.AddJob(-1, 0, (int)FilterValues.GetValue(EntityData, "time", 60));
        }
    }

    public void OpenUp()
    {
        // The "builds" value is the EntityData id to create; -1 or an unknown id gives null.
        var data = Mimenia.SDK.EntityDatabase.instance[(int)FilterValues.GetValue(EntityData, "builds", -1)];
        var position = ViewObjectWorldPosition;
        var showView = ViewObject != null;
        var controller = Controller;
        var id = ID;
        // Position, view state, controller and ID are read first because Destroy removes this
        // entity; the new building then takes the same ID.
        Destroy();
        var building = Create(data, position, id, controller);
        if (showView) building.ViewObjectCreate();
        if (OnGlobalBuilt != null) OnGlobalBuilt(building, true);
    }
}
