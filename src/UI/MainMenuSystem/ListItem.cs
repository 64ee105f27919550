/*
 * Represents one entry of the level scroll list. Each frame it measures its vertical distance to
 * the list's center and turns that into a 0–1 closeness that drives its scalers and faders.
 * ListPopulater sets List, Index, PreviewImage and IsTutorial after instantiating it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem
{
    public class ListItem : MonoBehaviour
    {
        public ScrollList List { get; set; }
        public Sprite PreviewImage { get; set; }

        public int Index { get; set; }

        [SerializeField] private float DistanceThreshold = 10f;

        [SerializeField]
        [Header("Others")] private ItemScaler[] scalers;
        [SerializeField] private ItemFader[] faders;

        public bool IsTutorial { get; set; }
        
        private void Update()
        {
            // An item with no list assigned does nothing.
            if (!List) return;

            // Closeness example with threshold 10: an item 4 units from center gives 0.4, which
            // the next line turns into 0.6. At 10 or more units it is 0, and at the center it is
            // 1.
            var distance = Mathf.Abs(transform.position.y - List.Center.position.y) / DistanceThreshold;

            distance = 1f - Mathf.Clamp01(distance);

            UpdateScalers(distance);
            UpdateFaders(distance);
        }

        private void UpdateScalers(float t)
        {
            for (int i = 0; i < scalers.Length; i++)
            {
                scalers[i].Scale(t);

                // A scaler whose size changed asks the list for a rebuild. ScrollList merges these
                // requests into one rebuild in LateUpdate.
                if (scalers[i].UpdatedLayout)
                {
                    List.UpdateLayout();
                }
            }
        }

        private void UpdateFaders(float t)
        {
            for (int i = 0; i < faders.Length; i++)
            {
                faders[i].Fade(t);
            }
        }
    }
}
