/*
 * Completes the step when the player clicks the given button, and limits input to that button
 * while waiting.
 */
using Mimenia.SDK.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Нажатие на UI
    /// </summary>
    public class TutorialConditionClickUI : TutorialCondition
    {
        public new const string Name = "Conditions/UIClicked";
        public new const string Description = "Срабатывает при нажатии на определенный объект";

        public Button UIElement;

        protected override void Begin()
        {
            // The permission is keyed by this condition and is revoked in End along with the click
            // listener.
            GameCamera.Allow(this, GameCamera.Restrictions.None, null, new GameObject[] { UIElement.gameObject });
            UIElement.onClick.AddListener(UIClicked);
        }

        protected override void End()
        {
            UIElement.onClick.RemoveListener(UIClicked);
            GameCamera.Disallow(this);
        }

        private void UIClicked()
        {
            Complete();
        }
    }
}
