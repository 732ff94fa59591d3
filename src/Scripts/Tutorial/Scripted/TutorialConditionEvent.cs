/*
 * Completes when a named public event, found by reflection on TargetType, fires. Begin chooses
 * whose event to hook from the type: the static event itself, matching entity targets, their
 * components of that type, the current player's stored component, or otherwise the UI targets.
 * With AllTargets, completion waits until the number of calls reaches the number of hooked
 * targets.
 */
using Mimenia.SDK.Entities;
using System.Collections.Generic;
using System.Reflection;

namespace Mimenia.SDK.Tutorial
{
	/// <summary>
	/// Ждём события
	/// </summary>
	public class TutorialConditionEvent : TutorialCondition
	{
		public new const string Name = "Conditions/Event";
		public new const string Description = "Срабатывает при выполнении события. Результат роли не играет - лишь сам факт выполнения.";

		public TypeSerialized TargetType;
		public string EventName;
		public EventType Type;

		public enum EventType
		{
			Static,
			AnyTarget,
			AllTargets
		}

        private EventInfo ev;
		private System.Delegate del;
		private byte invokeCount;
		private List<object> InvokeTargets = new List<object>();

		protected override void Begin()
		{
            invokeCount = 0;
			InvokeTargets.Clear();
			// Static mode looks up a static event; the other modes look up an instance event.
			ev = TargetType.Type.GetEvent(EventName, BindingFlags.Public | (Type == EventType.Static ? BindingFlags.Static : BindingFlags.Instance));
			if (ev == null)
			{
				UnityEngine.Debug.LogError("Event not found!");
				Complete();
				return;
			}

			del = Delegates.Make(ev, Invoked);
			if (Type == EventType.Static)
			{
				// A static event is hooked with a null target.
				InvokeTargets.Add(null);
			}
			else if (typeof(EntityBase).IsAssignableFrom(TargetType))
			{
				foreach (var target in Owner.Targets)
				{
					// The type must match exactly; subclasses of TargetType are skipped.
					if (target.GetType() == TargetType.Type)
						InvokeTargets.Add(target);
				}
			}
			else if (typeof(iComponentData).IsAssignableFrom(TargetType))
			{
				foreach (var target in Owner.Targets)
				{
					var component = target.GetData(TargetType);
					if (component != null)
						InvokeTargets.Add(component);
				}
			}
			else if (typeof(PlayerStored).IsAssignableFrom(TargetType))
			{
				InvokeTargets.Add(Player.Current.GetComponent(TargetType));
			}
			else
			{
				foreach (var t in Owner.UITargets)
					InvokeTargets.Add(t);
			}
            
			// With nothing to listen to, the condition completes at once.
			if (InvokeTargets.Count == 0)
			{
				Complete();
				return;
			}
            
			foreach (var target in InvokeTargets)
			{
				ev.AddEventHandler(target, del);
			}
		}

		protected override void End()
		{
			for (int i = InvokeTargets.Count - 1; i >= 0; --i)
			{
				ev.RemoveEventHandler(InvokeTargets[i], del);
			}
		}

		protected void Invoked()
		{
			// Calls are counted, not distinct targets: with two targets, one target firing twice
			// also completes AllTargets.
			if (Type != EventType.AllTargets)
			{
				Complete();
			}
			else if ((++invokeCount) >= InvokeTargets.Count)
			{
				Complete();
			}
		}
	}
}
