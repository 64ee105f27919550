/*
 * Plays this component's sound on every click of a Button on the same object, and passes the
 * result of the lookup to ShowError.
 */
using UnityEngine.UI;

namespace Railways.Sound
{
    public class PlayOnClick : PlaySoundBase
    {
        private void Start()
        {
            Button button = GetComponent<Button>();
            if (button)
            {
                button.onClick.AddListener(Play);
            }
            ShowError.ShowComponentNotFoundError<Button>(button, "There is no button found!", gameObject);
        }
    }
}
