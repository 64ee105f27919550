/*
 * Builds the level list in Awake. It adds one tutorial entry, then one ListItem for each level in
 * SceneLoader.TotalLevels. Each is parented under Content and linked to the ScrollList. Preview
 * sprites are offset by one: slot 0 belongs to the tutorial and slot i+1 to level index i.
 */
using System;
using UnityEngine;

namespace Railways.UI.MainMenuSystem
{
    public class ListPopulater : MonoBehaviour
    {
        [SerializeField] private ScrollList List;
        [SerializeField] private ListItem ItemPrefab;
        [SerializeField] private Transform Content;

        [SerializeField] private Sprite[] LevelPreviews;

        private void Awake()
        {
            // The tutorial is created first, so it is child 0 and level i is child i+1.
            // ScrollList's selected index counts children, not ListItem.Index.
            CreateTutorialItem();
            
            for (var i = 0; i < SceneLoader.TotalLevels; i++)
            {
                var item = Instantiate(ItemPrefab, Content);
                item.name = $"Level {i + 1}";
                item.Index = i;
                item.List = List;

                // With 3 previews, levels 0 and 1 get slots 1 and 2, and later levels keep the
                // prefab's preview.
                if (i + 1 < LevelPreviews.Length)
                    item.PreviewImage = LevelPreviews[i + 1];
            }
        }

        private void CreateTutorialItem()
        {
            var item = Instantiate(ItemPrefab, Content);
            item.name = "Tutorial";
            item.IsTutorial = true;
            item.List = List;
            
            // The tutorial gets slot 0 only if at least one preview exists.
            if (LevelPreviews.Length > 0)
                item.PreviewImage = LevelPreviews[0];
        }
    }
}
