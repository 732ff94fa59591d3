/*
 * Opens the festival fireworks through their shared instance and completes immediately.
 */
using UnityEngine;
using Mimenia.SDK.Tutorial;

namespace Mimenia.SDK.Tutorial
{
    [System.Serializable]
    public class TutorialActionPlayFirework : TutorialAction
    {
        public const string Name = "Visual/Firework";
        public const string Description = "Запускает фейрверк";

        protected override void Begin()
        {
            FestivalFireworks.Instance.Open();
            Complete();
        }
    }
}
