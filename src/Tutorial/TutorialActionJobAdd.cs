/*
 * Queues a chosen job on every target entity that has a job queue, and can then run every queued
 * job to the end at once. Sound is forced off for the whole pass.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using Mimenia.SDK.Tutorial;
using UnityEngine;
public class TutorialActionJobAdd : TutorialAction
{
	public new const string Name = "Entities/JobAdd";

	[Tooltip("Работа, добавляемая на выполнение. Для прикола можно поставить выращивать морковь на лимонном дереве. Можно не указывать.")]
	public ItemData Job;

	[Tooltip("Если true, то работа будет добавлена только производствам без работы и дропа.")]
	public bool FreeOnly = true;

	[Tooltip("Если true, то завершит все выполнеямые работы у сущностей. Совсем все.")]
	public bool InstantFinished = true;

	protected override void Begin()
	{
		// Muting covers every forced job run in the loop and is lifted only after all targets are
		// handled.
		SoundManager.ForceMute(true);
		foreach (Mimenia.SDK.Entities.EntityBase target in Owner.Targets)
		{
			ComponentJobQueueData data = target.GetData<ComponentJobQueueData>();
			if (data == null)
			{
				continue;
			}
			// A null Job skips adding. With FreeOnly set, only entities with no current job and no
			// pending drop get it.
			if (Job && (!FreeOnly || (!data.GotJob() && !data.GotDrop())))
			{
				data.AddJob(Job);
			}
			if (InstantFinished)
			{
				// Runs jobs one after another until the queue reports no current job, which
				// empties the queue, not just the new job.
				while (data.GetCurrentJob() != null)
				{
					data.DoCurrentJob();
				}
			}
		}
		SoundManager.ForceMute(false);
		Complete();
	}
}
