/*
 * Shows this object only in activeOnMode while Active is true. It stays subscribed while hidden,
 * so a later mode change can show it again.
 */
using UnityEngine;

namespace Railways.Extra
{
    public class GameModeDependentGameObject : GameModeDependentBase
    {
        public bool Active { get; set; } = true;
        [SerializeField] private GameMode activeOnMode;

        protected override void ModeChanged()
        {
            gameObject.SetActive(Active && activeOnMode == GameModeManager.CurrentGameMode);
        }
    }
}
