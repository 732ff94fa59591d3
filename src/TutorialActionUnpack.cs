/*
 * For each builder among the owner's targets, runs the current queued job and opens the building
 * up; other entities are skipped.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;

public class TutorialActionUnpack : TutorialAction
{
    public const string Name = "Entities/UnpackBuilding";

    protected override void Begin()
    {        
        foreach (EntityBase _entity in Owner.Targets)
        {
            var building = _entity as EntityBuilder;

            if (building == null)
            {
                continue;
            }

            building.GetData<ComponentJobQueueData>().DoCurrentJob();
            building.OpenUp();
        }

        Complete();
    }
}
