/*
 * Completes when the player selects any of the owner's targets. Begin allows camera interaction
 * with the targets under this stage and subscribes to each target's map-object data. It uses the
 * first selection event when HighPriority is set, and the second otherwise. End revokes the
 * permission and unsubscribes using the same choice.
 */
using Mimenia.SDK;
using Mimenia.SDK.Entities;
using UnityEngine;
using System.Collections.Generic;

namespace Mimenia.SDK.Tutorial
{
	public class TutorialStageClickEntity : TutorialCondition
	{
		#region EDITSPACE
		[Tooltip("Если установить галочку, то нажатие будет срабатывать при любом клике. Если оставить false, то только при клике, который открывает интерфейс.")]
		public bool HighPriority;
		#endregion

		List<ComponentMapObjectData> SubscribedTo;

		public const string Name = "Conditions/OnEntityClick";
		public const string Description = "Ждёт нажатия на любую из целей.";

		protected override void Begin()
		{
			// Completing here leaves SubscribedTo null, which End checks for.
			if(Owner.Targets.Count == 0)
			{
				Complete();
				return;
			}
			SubscribedTo = new List<ComponentMapObjectData>();

			GameCamera.Allow(this, GameCamera.Restrictions.None, Owner.Targets);

			foreach(var trg in Owner.Targets)
			{
				ComponentMapObjectData cmo = trg.GetData<ComponentMapObjectData>();
				if(cmo == null)
					continue;

				SubscribedTo.Add(cmo);
				if(HighPriority)
					cmo.OnSelectFirst += OnFirstSelect;
				else
					cmo.OnSelectSecond += OnSelect;
			}
		}

		protected override void End()
		{
			GameCamera.Disallow(this);
			if(SubscribedTo != null)
			{
				foreach(var cmo in SubscribedTo)
				{
					// HighPriority must not change between Begin and End, or a different handler
					// is removed here from the one added.
					if(HighPriority)
						cmo.OnSelectFirst -= OnFirstSelect;
					else
						cmo.OnSelectSecond -= OnSelect;
				}
			}
			SubscribedTo = null;
		}

		bool OnFirstSelect(bool _open)
		{
			Complete();
			return _open;
		}

		void OnSelect(bool _open)
		{
			Complete();
		}
	}
}
