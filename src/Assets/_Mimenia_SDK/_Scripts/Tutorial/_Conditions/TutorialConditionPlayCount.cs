/*
 * Completes when a chosen tutorial's play count passes a comparison. The target is kept both as a
 * reference and as its savegame key, so a lost reference can be found again among the loaded
 * Tutorial objects. Begin completes at once when the target is idle and already passes the
 * comparison. Otherwise it waits on the global tutorial-end event and tests again with the count
 * that event supplies.
 */
using System;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
	public class TutorialConditionPlayCount : TutorialCondition
	{
		public const string Name = "Conditions/TutorialPlayCount";

		#region EDITSPACE


		public enum ConditionType { NotPlayed, Played, ExactValue, MoreThan, LessThan }

		#endregion

		[SerializeField]
		string tutorialKey;

		[SerializeField]
		Tutorial target;

		public Tutorial Target
		{
			get
			{
				// The lookup runs only when the reference is missing but a key is stored. The
				// first Tutorial whose key matches is cached in target.
				if(target == null && !string.IsNullOrEmpty(tutorialKey))
				{
					Tutorial[] ts = Resources.FindObjectsOfTypeAll<Tutorial>();
					foreach(Tutorial t in ts)
					{
						if(t.SavegameKey == tutorialKey)
						{
							target = t;
							break;
						}
					}

					if(target == null)
						Debug.LogError("Tutorial with key " + tutorialKey + " not found!");
				}

				return target;
			}
			set
			{
				target = value;

				// Keeps the key in step with the reference so the getter can restore the reference
				// later.
				tutorialKey = target != null ? target.SavegameKey : string.Empty;
			}
		}

		public ConditionType Type;
		public short Count;

		protected override void Begin()
		{
			// A target that is still playing and a failed check both fall through to waiting for
			// the target's next end.
			if(!Tutorials.IsPlaying(Target) && CheckCondition(Tutorials.PlayCount(Target)))
				Complete();
			else
				Tutorials.OnEnd += OnTutorial;
		}

		protected override void End()
		{
			Tutorials.OnEnd -= OnTutorial;
		}

		bool CheckCondition(int _playCount)
		{
			bool isMet = false;

			switch(Type)
			{
				case ConditionType.NotPlayed: isMet = _playCount == 0; break;
				case ConditionType.Played: isMet = _playCount > 0; break;
				// With Count 3, ExactValue passes only at 3, MoreThan from 4 upward and LessThan
				// at 2 or below; NotPlayed and Played ignore Count.
				case ConditionType.ExactValue: isMet = _playCount == Count; break;
				case ConditionType.MoreThan: isMet = _playCount > Count; break;
				case ConditionType.LessThan: isMet = _playCount < Count; break;
			}

			return isMet;
		}

		private void OnTutorial(Tutorial _tutorial, int _playCount)
		{
			if(Target == null)
			{
				Debug.LogError("Tutorial not specified or missing! " + tutorialKey);
			}
			if(_tutorial == Target && CheckCondition(_playCount))
			{
				Complete();
            }
        }
    }
}
