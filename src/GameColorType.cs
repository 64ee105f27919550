/*
 * Gives an object a colour category. MyColor indexes colors by the enum's integer value, so colors
 * needs one entry per ColorType, in enum order.
 */
using UnityEngine;

namespace Railways
{
    public class GameColorType : MonoBehaviour
    {
        // First and last members are not station colours (see StationSpawner.GetAllColors).
        public enum ColorType
        {
            None,
            Red,
            Blue,
            Green,
            Yellow,
            Gray
        }

        /// <summary>
        /// None maps to white, which is also DefaultColor.
        /// </summary>
        static readonly Color[] colors =
        {
            new Color(1f, 1f, 1f, 1f),
            new Color(0.91f, 0.3f, 0.24f, 1f),
            new Color(0.2f, 0.6f, 0.86f, 1f),
            new Color(0.18f, 0.8f, 0.44f, 1f),
            new Color(0.95f, 0.77f, 0.06f, 1f),
            new Color(0.58f, 0.65f, 0.65f, 1f)
        };

        [SerializeField] ColorType colorType;

        public static Color DefaultColor => colors[(int)ColorType.None];
        public ColorType MyColorType => colorType;
        public Color MyColor => colors[(int)colorType];

        public void SetColor(ColorType type)
        {
            colorType = type;
        }

        public static bool Match(GameColorType a, GameColorType b)
        {
            // Unity's bool test is false for a missing or destroyed component, so a missing side
            // never matches, while two present components that are both None do match.
            return a && b && a.colorType == b.colorType;
        }
    }
}
