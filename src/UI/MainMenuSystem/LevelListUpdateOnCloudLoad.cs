/*
 * Refreshes every ListItemSettings under the content box when SaveManager reports a loaded cloud
 * save file, so stars, scores and lock states show the loaded data.
 */
using Railways.SaveSystem;
using UnityEngine;

namespace Railways.UI.MainMenuSystem
{
    public class LevelListUpdateOnCloudLoad : MonoBehaviour
    {
        [SerializeField] private Transform contentBox;
        
        private void Start()
        {
            SaveManager.OnCloudSaveFileLoaded += UpdateLevelData;
        }

        private void OnDestroy()
        {
            // Unsubscribing here keeps the static event from calling into a destroyed object.
            SaveManager.OnCloudSaveFileLoaded -= UpdateLevelData;
        }

        private void UpdateLevelData()
        {
            ListItemSettings[] settings = contentBox.transform.GetComponentsInChildren<ListItemSettings>();
            
            foreach (var setting in settings)
            {
                setting.UpdateSettings();
            }
        }
    }
}
