/*
 * Shows a tutorial dialog with localized text and controls how the tutorial moves past it. By
 * default the step waits until Next is pressed or the window is closed; HideNextButton or
 * DoNotWait make it complete as soon as the dialog is shown. TutorialStageDialogClose hides the
 * dialog as its own immediately completing step.
 */
using Mimenia.SDK.GUI;
using System;
using UnityEngine;

namespace Mimenia.SDK.Tutorial
{
    [Serializable]
    public class TutorialStageDialog : TutorialAction
    {
        public const string Name = "Windows/Dialog";
        public const string Description = "Отображает диалоговое окно.";

        /// <summary>
        /// Если задано, то кнопка Продолжить будет скрыта, туториал сразу перейдет к следующему шагу, и окно останется открытым
        /// </summary>
        [Tooltip("Если задано, то кнопка Продолжить будет скрыта, туториал сразу перейдет к следующему шагу, и окно останется открытым")]
        public bool HideNextButton;

        [Tooltip("Позиция окна диалога на экране")]
        public UITutorialInterface.TutorialPosition Position;

        public StringLocale Text = new StringLocale(string.Empty);

        [Tooltip("Не ждать пока пользователь нажмёт на кнопку - сразу переходить к следующему этапу. Кнопка остается только чтобы закрыть окно.")]
        public bool DoNotWait;

        [HideInInspector]
        public GameObject SpeakerObject;

        protected override string Autoname()
        {
            // Uses the text tag as the step name when text is assigned.
            return _StringLocale.IsAssigned(Text) ? "Dialog: " + Text.Tag : base.Autoname();
        }

        public override int GetCost()
        {
            // Only the waiting variant costs 1; variants that complete at once cost 0.
            return (HideNextButton || DoNotWait) ? 0 : 1;
        }

        protected override void Begin()
        {           
            if (!HideNextButton)
            {
                // OnNext is passed only when waiting; with DoNotWait the callback is null and the
                // step completes right after showing.
                UITutorialInterface.Show(Text, DoNotWait ? null : (Action) OnNext, Position, DoNotWait, null, SpeakerObject);

                if (DoNotWait)
                {
                    Complete();
                }
                else
                {
                    // Closing the window counts as pressing Next, and a camera allowance tied to
                    // the Next button is registered under this step.
                    GUIManager.Instanse.GetWindow<UITutorialInterface>().OnThisClosed += OnNext;
                    GameCamera.Allow(this, GameCamera.Restrictions.None, null, UITutorialInterface.NextButton.gameObject);
                }
            }
            else
            {
                UITutorialInterface.Show(Text, null, Position, false, null, SpeakerObject);
                Complete();
            }
        }

        void OnNext()
        {
            Complete();
        }
           
        protected override void End()
        {
            // Undoes both registrations made in the waiting branch.
            GameCamera.Disallow(this);
            GUIManager.Instanse.GetWindow<UITutorialInterface>().OnThisClosed -= OnNext;
        }
    }
}

public class TutorialStageDialogClose : Mimenia.SDK.Tutorial.TutorialAction
{
    public const string Name = "Windows/DialogClose";
    public const string Description = "Скрывает окно диалогов.";

    [NonSerialized]
    public bool Weak;

    protected override void Begin()
    {
        // Weak is passed straight to Hide and is not serialized, so it keeps its default unless
        // set in code.
        UITutorialInterface.Hide(Weak);
        Complete();
    }
}
