/*
 * Completes once the current player's level reaches Level. It checks immediately and then on each
 * level-up, either at the event itself or after its animation.
 */
namespace Mimenia.SDK.Tutorial
{
    /// <summary>
    /// Достигнут определенный уровень
    /// </summary>
    public class TutorialConditionOnLevel : TutorialCondition
    {
        public new const string Name = "Conditions/OnLevel";

        public int Level = 1;
        public bool WaitForAnimation = true;

        protected override void Begin()
        {
            OnLvlUp(Player.Current);
            // Level already reached, so no hook is added.
            if (IsComplete) return;
            if (WaitForAnimation)
                Player.OnLevelUpAnimation += OnLvlUp;
            else
                Player.OnLevelUp += OnLvlUp;
        }

        /// <summary>
        /// Must read the same WaitForAnimation value as Begin did, so that it removes the hook
        /// Begin added.
        /// </summary>
        protected override void End()
        {
            if (WaitForAnimation)
                Player.OnLevelUpAnimation -= OnLvlUp;
            else
                Player.OnLevelUp -= OnLvlUp;
        }

        private void OnLvlUp(Player _player)
        {
            if (_player.IsCurrent() && _player.level >= Level)
                Complete();
        }
    }
}
