/*
 * Claims all pending drops from the job queues of the stage's entity targets.
 */
using Mimenia.SDK.Entities;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tutorial;

public class TutorialActionCollectDrop : TutorialAction {
    public const string Name = "Entities/Collect";

    protected override void Begin() {
        foreach (var target in Owner.Targets) {
            var jobs = target.GetData<ComponentJobQueueData>();
            // Targets without a job queue component are skipped.
            if (jobs == null) continue;

            jobs.ClaimDropAll(true, null, DisplayType.Normal);
        }

        Complete();
    }
}
