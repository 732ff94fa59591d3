/*
 * Completes when the GUI manager runs the queued call; the three flags tell it which drags, popups
 * and restrictions to ignore while it waits.
 */
using Mimenia.SDK.GUI;

namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Окон нет
    /// </summary>
    public class TutorialConditionNoWindows : TutorialCondition
    {
        public new const string Name = "Conditions/NoWindowsOpened";

        public bool IgnoreDrag = true;
        public bool IgnorePopup = true;
        public bool IgnoreRestrictions = true;

        protected override void Begin()
        {
            GUIManager.Instanse.CallInQueue(Complete, IgnoreDrag, IgnorePopup, IgnoreRestrictions);
        }
    }
}
