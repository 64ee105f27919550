/*
 * Shows popups one after another. Each popup gets its list position as Index, and the first is
 * initialized at start. Hiding any popup initializes the next one, until the list ends.
 */
using Railways.UI.Popup;
using UnityEngine;

namespace Railways.UI.MainMenuSystem {
    public class MainMenuPopupEnabler : MonoBehaviour {
        [SerializeField] private PopupScreenBase[] popupList;

        private void Start () {
            for (var i = 0; i < popupList.Length; i++) {
                popupList[i].Index = i;
                popupList[i].OnHide += EnableNextPopup;
            }

            if (popupList.Length > 0) {
                popupList[0].Init();
            }
        }

        private void EnableNextPopup (PopupScreenBase popup) {
            var nextOrderIndex = popup.Index + 1;
            if (nextOrderIndex < popupList.Length) {
                popupList[nextOrderIndex].Init();
            }
        }
    }
}
