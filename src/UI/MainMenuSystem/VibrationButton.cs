/*
 * On/off button that mirrors the stored vibration setting. The initial state is applied before the
 * handler is attached, so that setup can't write back, and every later toggle is written to
 * VibrationManager.
 */
using Helper.UI;

namespace Railways.UI.MainMenuSystem {
    public class VibrationButton : OnOffButton {
        protected override void Start () {
            ChangeState(CheckState());
            OnStateChanged += ToggleVibrations;
            base.Start();
        }

        private State CheckState () {
            return VibrationManager.VibrationEnabled ? State.On : State.Off;
        }

        private void ToggleVibrations (State state) {
            VibrationManager.VibrationEnabled = state == State.On;
        }
    }
}
