/*
 * Resizes this RectTransform's width, height or both between configured minimum and maximum values
 * from a 0–1 input, with optional smoothing across calls. It also records whether the size really
 * changed, so the owning list rebuilds its layout only when needed.
 */
using Helper;
using UnityEngine;

namespace Railways.UI.MainMenuSystem
{
    public class ItemScaler : MonoBehaviour
    {
        public bool UpdatedLayout { get; private set; }

        [SerializeField][Header("Height Settings")] private bool scaleHeight;
        [SerializeField] private Helper.Range Height;
        
        [SerializeField][Header("Width Settings")] private bool scaleWidth;
        [SerializeField] private Helper.Range Width;

        [SerializeField][Header("Smoothing")] private bool applySmoothing;
        [SerializeField][Range(0, 1)] private float smoothingFactor;

        [SerializeField] private bool debug;
        private RectTransform rectTransform;
        private Vector2 sizeCache;
        private float cacheT;

        public void Scale(float t)
        {
            // The cast assumes the object has a RectTransform, as UI elements under a Canvas do.
            if (!rectTransform) rectTransform = (RectTransform) transform;

            sizeCache = rectTransform.sizeDelta;

            // This is exponential smoothing. With factor 0.75, cacheT at 0 and t at 1, each call
            // closes a quarter of the gap: 0.25, then 0.4375. Factor 0 follows t directly, and
            // factor 1 never moves.
            if (applySmoothing)
                cacheT += (t - cacheT) * (1f - smoothingFactor);
            else
                cacheT = t;

            if (scaleWidth) sizeCache.x = Mathf.Lerp(Width.Minimum, Width.Maximum, cacheT);

            if (scaleHeight) sizeCache.y = Mathf.Lerp(Height.Minimum, Height.Maximum, cacheT);

            // The comparison runs before the assignment, so ListItem requests a layout rebuild
            // only on real size changes.
            UpdatedLayout = sizeCache != rectTransform.sizeDelta;

            rectTransform.sizeDelta = sizeCache;
        }
    }
}
