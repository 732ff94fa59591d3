/*
 * Asks the GUI manager for the window of the configured type, opens it if one is returned, and
 * completes at once either way.
 */
using System;
using UnityEngine;
using Mimenia.SDK.GUI;
using Mimenia.SDK;

namespace Mimenia.SDK.Tutorial
{
	[Serializable]
	public class TutorialActionOpenWindow : TutorialAction
	{
		public const string Name = "Windows/OpenWindow";
		public const string Description = "Открывает окно заданное типа";

		[TypeSerialisedFilter(typeof(WindowBase))]
		public TypeSerialized Type;

		protected override void Begin()
		{
			WindowBase wCur = GUIManager.Instanse.GetWindow(Type);

			if(wCur != null)
			{
				wCur.Open();
			}

			Complete();
		}
	}
}
