/*
 * Sets the alpha of the sibling MaskableGraphic from a 0–1 value that a caller such as ListItem
 * passes in, shaped by an animation curve.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem
{
    public class ItemFader : MonoBehaviour
    {
        [SerializeField] private bool inverse;
        [SerializeField] private AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        private MaskableGraphic graphics;
        private Color colorCache;

        public void Fade(float t)
        {
            // The graphic is looked up on the first Fade and cached after that.
            if (!graphics) graphics = GetComponent<MaskableGraphic>();

            if (inverse) t = 1f - t;

            colorCache = graphics.color;
            // Mathf.Lerp clamps its input, so a curve that overshoots 0–1 still gives a valid
            // alpha.
            colorCache.a = Mathf.Lerp(0, 1, curve.Evaluate(t));
            graphics.color = colorCache;
        }
    }
}
