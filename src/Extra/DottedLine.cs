/*
 * Draws a dotted line, or a set of dots, from a pool of child sprite objects kept under this
 * transform. Awake fills the pool. DrawDotAt and DrawDottedLine each place the first N children,
 * with GetDotAt creating more when the pool runs short, and then deactivate every child from N on,
 * so each call replaces the dots from the last one. Any other child of this transform is also
 * taken as a dot.
 */
using UnityEngine;

namespace Railways.Extra
{
    public class DottedLine : MonoBehaviour
    {
        public Sprite DotSprite;
        [SerializeField] private int SortingOrder = 2;
        [SerializeField] private int PoolInitialSize = 50;

        [Range(0.01f, 1f)] public float Size;
        [Range(0.1f, 2f)] public float Delta;

        private void Awake()
        {
            CreatePool();
        }

        private void CreatePool()
        {
            for (int i = 0; i < PoolInitialSize; i++)
            {
                CreateOneDot();
            }
        }

        public void DrawDotAt(Vector3[] worldPos)
        {
            int index = 0;
            for (index = 0; index < worldPos.Length; index++)
            {
                GameObject dot = GetDotAt(index);
                dot.transform.position = worldPos[index];
            }
            DisableAllDotsFrom(index);
        }

        public void DrawDottedLine(Vector2 start, Vector2 end)
        {
            // Segments shorter than one unit return here and leave the dots from the previous call
            // as they were.
            if (Vector2.Distance(start, end) < 1)
            {
                return;
            }
            Vector2 position = start;
            Vector2 direction = (end - start).normalized;

            int dotIndex = 0;
            // A dot is placed only while the position is more than Delta from the end, so the end
            // itself gets no dot: from (0,0) to (3,0) with Delta 1 gives dots at x=0 and x=1.
            while ((position - end).magnitude > Delta)
            {
                GameObject dot = GetDotAt(dotIndex++);
                dot.transform.position = position;
                position += direction * Delta;
            }

            DisableAllDotsFrom(dotIndex);
        }

        private void DisableAllDotsFrom(int index)
        {
            for (int i = index; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        private GameObject GetDotAt(int index)
        {
            GameObject dot;
            if (transform.childCount > index)
            {
                dot = transform.GetChild(index).gameObject;
            }
            else
            {
                dot = CreateOneDot();
            }
            dot.SetActive(true);
            return dot;
        }

        private GameObject CreateOneDot()
        {
            GameObject dot = new GameObject()
            {
                transform = { localScale = Vector3.one * Size, parent = transform },
                name = transform.childCount.ToString()
            };

            SpriteRenderer renderer = dot.AddComponent<SpriteRenderer>();
            renderer.sprite = DotSprite;
            renderer.sortingOrder = SortingOrder;
            return dot;
        }
    }
}
