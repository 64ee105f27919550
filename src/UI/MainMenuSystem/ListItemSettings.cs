/*
 * Fills one level list item with its preview, title, play buttons, star or score display and lock
 * progress, using ListItem data and the save data. Start does the full setup once. UpdateSettings
 * repeats everything except the preview and text, and LevelListUpdateOnCloudLoad calls it after a
 * cloud load. Every part takes its unlock state from IsLevelUnlocked. GetStarForItem must run
 * before SetStarSprite, because the sprite uses the cached star count.
 */
using Helper;
using LevelUnlocker;
using Railways.Extra;
using Railways.SaveSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem
{
    public class ListItemSettings : MonoBehaviour
    {
        [SerializeField] private Image preview;
        [SerializeField] private LocalizedTextMeshPro textLarge;
        [SerializeField] private TextMeshProUGUI textSmall;

        [SerializeField][Header("Play Buttons")] private PlayButton timedPlayButton;
        [SerializeField] private PlayButton endlessPlayButton;

        [SerializeField][Header("Timed")]
        [Header("Score Display Objects")] private GameModeDependentGameObject starParent;
        [SerializeField] private Image star;
        [SerializeField] private Sprite[] starSprites;

        [SerializeField][Header("Endless")] private GameModeDependentGameObject endlessScoreParent;
        [SerializeField] private TextMeshProUGUI endlessScoreText;

        [SerializeField][Header("Timed")]
        [Header("Lock Display")] private GameModeDependentGameObject StarsNeeded;
        [SerializeField] private TextMeshProUGUI starsNeededText;

        [SerializeField] [Header("Endless")] private GameModeDependentGameObject endlessLockParent;
        [SerializeField] private TextMeshProUGUI endlessLockText;

        [SerializeField] [Header("Debug")] private bool debug;
        
        private ListItem item;
        /// <summary>
        /// Filled by GetStarForItem and read by GetStarSprite.
        /// </summary>
        private int myStarCount;

        /// <summary>
        /// Levels show one-based numbers, so Index 0 shows as 1.
        /// </summary>
        private int CurrentLevelNumber
        {
            get { return item.Index + 1; }
        }
        
        /// <summary>
        /// Needs item, which Start assigns.
        /// </summary>
        public void UpdateSettings()
        {
            GetStarForItem();
            SetTimedPlayButton();
            SetEndlessPlayButton();
            SetStarSprite();
            SetEndlessScore();
            SetTimedLocked();
            SetEndlessLocked();
        }
        
        private void Start()
        {
            // The ListItem is expected on the same GameObject.
            if (!item) item = GetComponent<ListItem>();

            if (item)
            {
                GetStarForItem();
                SetPreview();
                SetText();
                SetTimedPlayButton();
                SetEndlessPlayButton();
                SetStarSprite();
                SetEndlessScore();
                SetTimedLocked();
                SetEndlessLocked();
            }

            // Runs whether or not the ListItem was found.
            ShowError.ShowComponentNotFoundError<ListItem, ListItemSettings>(item, this);
        }

        private void GetStarForItem()
        {
            // Timed-mode stars are read by the zero-based ListItem.Index.
            myStarCount = TimedModeLevelSave.GetStarForLevel(item.Index);
        }

        private void SetPreview()
        {
            // Both the item's sprite and the preview Image must exist. Otherwise the prefab's
            // sprite stays.
            if (item.PreviewImage && preview) preview.sprite = item.PreviewImage;
        }

        private void SetText()
        {
            // Example: the tutorial shows key "Tutorial" with no suffix and small text "T". Index
            // 2 shows key "Level" with suffix " 3" and small text "3".
            textLarge.LocalizationKey = item.IsTutorial ? "Tutorial" : "Level";
            textLarge.Suffix = item.IsTutorial ? "" : $" {CurrentLevelNumber}";
            textSmall.text = item.IsTutorial ? "T" : $"{CurrentLevelNumber}";
        }

        private void SetTimedPlayButton()
        {
            // Each play button is optional.
            if (timedPlayButton == null) return;

            // Init must come before Locked or Unlocked, because they use the Button it finds.
            timedPlayButton.Init();

            if (IsLevelUnlocked())
            {
                timedPlayButton.Unlocked();
            }
            else
            {
                timedPlayButton.Locked();
            }
        }
        
        private void SetEndlessPlayButton()
        {
            if (endlessPlayButton == null) return;

            endlessPlayButton.Init();

            if (IsLevelUnlocked())
            {
                endlessPlayButton.Unlocked();
            }
            else
            {
                endlessPlayButton.Locked();
            }
        }

        private void SetStarSprite()
        {
            // The tutorial never shows the star display, even though it always counts as unlocked.
            if (IsLevelUnlocked() && !item.IsTutorial)
            {
                starParent.Active = true;
                star.sprite = GetStarSprite();
            }
            else
            {
                starParent.Active = false;
            }
        }

        private void SetEndlessScore()
        {
            if (IsLevelUnlocked() && !item.IsTutorial)
            {
                endlessScoreParent.Active = true;
                // The endless best score is read by the same zero-based index.
                endlessScoreText.text = EndlessModeLevelSave.GetScoreForLevel(item.Index).ToString();
            }
            else
            {
                endlessScoreParent.Active = false;
            }
        }
        
        private void SetTimedLocked()
        {
            if (IsLevelUnlocked())
            {
                StarsNeeded.Active = false;
                starsNeededText.text = "";
            }
            else
            {
                StarsNeeded.Active = true;
                // Progress text is earned over required. For example, 12 stars earned with 20
                // needed shows "12/20".
                starsNeededText.text = $"{TimedModeLevelSave.TotalStars}/{LevelUnlockedChecker.GetStarsNeededToUnlockLevelTimedMode(item.Index)}";
                
            }
        }
        
        private void SetEndlessLocked()
        {
            if (IsLevelUnlocked())
            {
                endlessLockParent.Active = false;
                endlessLockText.text = "";
            }
            else
            {
                endlessLockParent.Active = true;
                // Same format with endless scores: total score earned over the score needed for
                // this index.
                endlessLockText.text = $"{EndlessModeLevelSave.TotalScore}/{LevelUnlockedChecker.GetScoreNeededToUnlockLevelEndlessMode(item.Index)}";
                
            }
        }

        private bool IsLevelUnlocked()
        {
            // The tutorial and debug mode always count as unlocked. Otherwise the unlock checker
            // decides by index.
            return item.IsTutorial || debug || LevelUnlockedChecker.LevelUnlocked(item.Index);
        }
        
        private Sprite GetStarSprite()
        {
            // The star count is clamped to the sprite array. With four sprites, a count of 5 uses
            // index 3 and a negative count uses index 0.
            return starSprites[Mathf.Clamp(myStarCount, 0, starSprites.Length - 1)];
        }
    }
}
