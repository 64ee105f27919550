/*
 * OnEnable records each piece's rest position once, SetColor alternates the two colours over the
 * pieces, and Update scales the pieces' offsets outward while fading them over duration seconds,
 * after which it does nothing.
 */
using UnityEngine;

namespace Railways.Effects
{
    // Crash debris: pieces in the two vehicles' colours fly apart and fade.
    public class DebrisEffect : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer[] pieces = new SpriteRenderer[0];
        [SerializeField] private float spread = 1.5f;
        [SerializeField] private float duration = 1f;

        private Vector3[] startPositions;
        private float time;

        private void OnEnable()
        {
            time = 0;
            // Rest positions are captured only on the first enable, because later the pieces are
            // already scattered; a re-enabled effect restarts from the original positions with
            // time reset to 0.
            if (startPositions == null)
            {
                startPositions = new Vector3[pieces.Length];
                for (int i = 0; i < pieces.Length; i++)
                {
                    startPositions[i] = pieces[i].transform.localPosition;
                }
            }
        }

        public void SetColor(GameColorType first, GameColorType second)
        {
            for (int i = 0; i < pieces.Length; i++)
            {
                // Even-indexed pieces take the first colour and odd-indexed pieces the second.
                pieces[i].color = (i % 2 == 0 ? first : second).MyColor;
            }
        }

        private void Update()
        {
            if (time >= duration)
            {
                return;
            }
            // Clamping keeps t at 1 or below, so alpha stops at 0 and the early return ends the
            // effect.
            time = Mathf.Min(time + Time.deltaTime, duration);
            float t = time / duration;
            // The scatter eases out: with spread 1.5, t = 0.5 gives 1 + 1.5 × 0.75 = 2.125 and t =
            // 1 gives 2.5 times the rest offset.
            float scatter = 1 + spread * (1 - (1 - t) * (1 - t));
            for (int i = 0; i < pieces.Length; i++)
            {
                pieces[i].transform.localPosition = startPositions[i] * scatter;
                Color color = pieces[i].color;
                color.a = 1 - t;
                pieces[i].color = color;
            }
        }
    }
}
