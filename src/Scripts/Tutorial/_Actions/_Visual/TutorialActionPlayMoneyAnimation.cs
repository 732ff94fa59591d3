using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
	[System.Serializable]
	public class TutorialActionPlayMoneyAnimation : TutorialAction
	{
		public const string Name = "Misc/MoneyTreeAnimation";
		public const string Description = "Переключает анимацию у денежного дерева";

		public MoneyTreeState state;

		/// <summary>
		/// Plays the grow animation for state and completes without waiting for it.
		/// </summary>
		protected override void Begin()
		{
			EntityDaily.Current.PlayGrowAnim(state);
			Complete();
		}
	}
}
