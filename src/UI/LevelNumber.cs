/*
 * Writes the raw SceneLoader.CurrentLevelIndex into the TextMeshProUGUI on the same object, once
 * at Start.
 */
using TMPro;
using UnityEngine;

namespace Railways.UI
{
    public class LevelNumber : MonoBehaviour
    {
        void Start()
        {
            GetComponent<TextMeshProUGUI>().text = string.Format("{0}", SceneLoader.CurrentLevelIndex);
        }
    }
}
