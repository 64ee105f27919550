/*
 * Fills a rectangle of Size with randomly chosen trees from the parent TreeSpawner. A grid of
 * Division-sized cells tracks which space is taken. Spawn clears earlier trees, rebuilds the grid,
 * then walks it column by column. Each free cell gets a tree, and the cells its bounds cover are
 * marked taken, so no other tree starts there. DestroyImmediate lets this run from the inspector
 * button outside play mode.
 */
using UnityEngine;
using DG.DeInspektor.Attributes;

namespace Railways.Extra
{
    public class TreeSpawnArea : MonoBehaviour
    {
        private static float Division = 0.1f;
        private static Color GizmoColor = new Color(0, 1, 0, 0.25f);

        [SerializeField] private Vector2 Size;
        private TreeSpawner parent;
        private bool[,] Cache;
        private Vector2Int CacheSize;
        private Vector2Int CurrentPosition;

        public void Spawn()
        {
            DeleteAllChild();
            UpdateCache();
            FillSpawnArea();
        }
        #region Caching
        private void UpdateCache()
        {
            // Cell counts are rounded up: a Size of (1.25, 0.75) gives a 13 by 8 grid.
            int xSize = Mathf.CeilToInt(Size.x / Division);
            int ySize = Mathf.CeilToInt(Size.y / Division);
            Cache = new bool[xSize, ySize];
            CacheSize = new Vector2Int(xSize, ySize);
            if (parent == null)
            {
                parent = GetComponentInParent<TreeSpawner>();
            }
        }
        #region Fill Cache
        private void FillSpawnArea()
        {
            for (int x = 0; x < CacheSize.x; x++)
            {
                for (int y = 0; y < CacheSize.y; y++)
                {
                    CurrentPosition = new Vector2Int(x, y);
                    if (IsEmpty())
                    {
                        CreateTree();
                    }
                }
            }
        }
        private bool IsEmpty()
        {
            return !Cache[CurrentPosition.x, CurrentPosition.y];
        }

        private void CreateTree()
        {
            SpriteRenderer tree = InstantiateTree();
            FillCache(tree.bounds.size);
        }

        private SpriteRenderer InstantiateTree()
        {
            SpriteRenderer t = Instantiate(parent.GetRandomTree(), transform);
            t.transform.localPosition = CalculateTreePosition(t);
            return t;
        }

        private Vector3 CalculateTreePosition(SpriteRenderer tree)
        {
            // Positions move in from the area's positive corner as the cell indices grow. Cell
            // (0,0) in a (2,1) area, with extents (0.3,0.5), gives (1,0.5) minus (0.3,0.5), which
            // is (0.7,0).
            Vector3 treePos = new Vector3(CurrentPosition.x, CurrentPosition.y, 0) * Division;
            treePos += tree.bounds.extents;
            return (Vector3)(Size * 0.5f) - treePos;
        }

        private void FillCache(Vector3 treeSize)
        {
            // A tree's size in cells is rounded up, so a tree 0.35 units wide covers 4 columns.
            // Cells past the grid edge are skipped.
            treeSize /= Division;
            Vector2Int newSize = new Vector2Int(Mathf.CeilToInt(treeSize.x), Mathf.CeilToInt(treeSize.y));
            for (int x = 0; x < newSize.x; x++)
            {
                for (int y = 0; y < newSize.y; y++)
                {
                    int xIndex = CurrentPosition.x + x;
                    int yIndex = CurrentPosition.y + y;
                    if (xIndex < CacheSize.x && yIndex < CacheSize.y)
                    {
                        Cache[xIndex, yIndex] = true;
                    }
                }
            }
        }
        #endregion
        #endregion

        [DeMethodButton]
        private void DeleteAllChild()
        {
            while (transform.childCount > 0)
            {
                DestroyImmediate(transform.GetChild(0).gameObject);
            }
        }

        #region Editor
        private void OnDrawGizmos()
        {
            Gizmos.color = GizmoColor;
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawCube(Vector3.zero, Size);
        }
        #endregion
    }
}
