/*
 * Keeps a tutorial step open until the configured ancient entity is researched, or finishes at
 * once if that entity has no rewards left.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;

public class TutorialActionAncientResearch : TutorialAction
{
    public const string Name = "Ancient/AncientResearch";

    [DatabaseEntryFilter("Ancient")]
    public EntityData Ancient;

    protected override void Begin()
    {
        var ancient = (EntityAncient) Mimenia.SDK.Player.Current.Entities.GetEntity(Ancient);

        // When no rewards remain, the step completes immediately and never subscribes to the
        // static research event.
        if (!ancient.HaveRewards)
        {
            Complete();
            return;
        }

        EntityAncient.OnEntityResearched += EntityAncientOnOnEntityResearched;
    }

    protected override void End()
    {
        EntityAncient.OnEntityResearched -= EntityAncientOnOnEntityResearched;
    }

    void EntityAncientOnOnEntityResearched(EntityBase _entity)
    {
        // The event is static and fires for every researched ancient, so entities other than the
        // configured one are ignored.
        if (_entity.EntityData != Ancient) return;
        Complete();
        EntityAncient.OnEntityResearched -= EntityAncientOnOnEntityResearched;
    }
}
