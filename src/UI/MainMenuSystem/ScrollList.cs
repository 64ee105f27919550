/*
 * Vertical snapping scroll list for level selection. Drag deltas add to a Movement velocity. Each
 * FixedUpdate pulls the selected child toward Center once released, sets the closest child as
 * SelectedIndex, moves and clamps Content, then damps Movement. SelectItem jumps to an index and
 * holds it until that child reaches center. UpdateLayout requests are merged into one rebuild per
 * frame.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem
{
    public class ScrollList : MonoBehaviour
    {
        [SerializeField] private RectTransform Content;
        public RectTransform Center;

        [SerializeField] private float moveSpeed;
        [SerializeField] private float slowDownSpeed = 1f;
        [SerializeField] private float snapSpeed = 1f;

        [SerializeField][Header("Item Settings")]
        private float itemMaxHeight = 10f;
        [SerializeField] private float itemMinHeight = 3f;
        [SerializeField] private float itemSpacing = 0.5f;

        [SerializeField] private AudioClip ScrollSFX;
        
        /// <summary>
        /// Offset added to Content's anchored position each fixed step, acting as a velocity.
        /// </summary>
        private Vector2 Movement { get; set; }
        public bool IsMoving { get; private set; }

        public int SelectedIndex { get; private set; }

        public Action<int> OnSelectedIndexChanged { get; set; }

        private bool dragging;
        
        public void OnDrag(BaseEventData eventData)
        {
            var pointerEventData = (PointerEventData) eventData;

            // Drag deltas are scaled by moveSpeed and the frame time, then added to the current
            // velocity.
            Movement += new Vector2(0f, pointerEventData.delta.y * moveSpeed * Time.deltaTime);
        }

        public void OnBeginDrag()
        {
            dragging = true;
        }

        public void OnEndDrag()
        {
            dragging = false;
        }

        private void Start()
        {
            SelectItem(LevelSelectScreen.SelectedLevel);
        }

        /// <summary>
        /// -1 means no forced selection.
        /// </summary>
        private int overrideSelectedIndex = -1;
        public void SelectItem(int index)
        {
            overrideSelectedIndex = index;

            if (overrideSelectedIndex != -1)
            {
                Canvas.ForceUpdateCanvases();
                // Assumes the earlier items are at minimum height plus spacing and the target is
                // at maximum height. Index 2 with heights 3 and 10 and spacing 0.5 gives 2*3 +
                // 2*0.5 + 5 = 12.
                Content.anchoredPosition = new Vector2(0f, (overrideSelectedIndex * itemMinHeight) + (overrideSelectedIndex * itemSpacing) + itemMaxHeight * 0.5f);
                OnSelectedIndexChanged?.Invoke(overrideSelectedIndex);
            }
        }
        
        private void FixedUpdate()
        {
            // Snap adds to Movement before the position update, so the pull applies in the same
            // step.
            Snap();

            UpdateSelectedIndex();
            UpdateContentPosition();
            SlowDownMovement();
        }

        private void SlowDownMovement()
        {
            // Damping example: slowDownSpeed 5 with a 0.02 fixed step removes 10% of Movement per
            // step.
            Movement -= Movement * slowDownSpeed * Time.fixedDeltaTime;
        }

        private void UpdateSelectedIndex()
        {
            // Computed even during an override, because it also sets IsMoving.
            var closestIndex = GetClosestIndex();

            if (overrideSelectedIndex == -1)
            {
                bool hasChanged = closestIndex != SelectedIndex;
                SelectedIndex = closestIndex;
                
                if (hasChanged)
                {
                    OnSelectedIndexChanged?.Invoke(SelectedIndex);
                    SoundManager.PlaySound(ScrollSFX, 1f);
                }
            }
            else
            {
                SelectedIndex = overrideSelectedIndex;

                // The forced selection ends when its child is closest. Until then, this method
                // fires no change event and no scroll sound.
                if (closestIndex == overrideSelectedIndex)
                {
                    overrideSelectedIndex = -1;
                }
            }
        }

        private int GetClosestIndex()
        {
            // If the first child is more than 1000 units from center, the loop stops at once and
            // returns 0.
            var closestIndex = 0;
            var smallestDistance = 1000f;
            var distance = 0f;

            // Stops at the first child farther than the previous best. This relies on children
            // being stacked in order, so the distance falls and then rises.
            for (var i = 0; i < Content.childCount; i++)
            {
                distance = Mathf.Abs(Content.GetChild(i).position.y - Center.position.y);

                if (distance > smallestDistance)
                {
                    break;
                }

                smallestDistance = distance;
                closestIndex = i;
            }

            // Counts as moving while dragging or while the best distance is above 8.6 units.
            IsMoving = smallestDistance > 8.6f || dragging;
            return closestIndex;
        }

        private void Snap()
        {
            if (dragging || overrideSelectedIndex != -1) return;

            // The pull falls linearly as speed rises. Movement.y of 0 gives snapSpeed, 0.05 gives
            // half, and 0.1 or more gives none, so snapping takes hold only as the list slows.
            var t = Mathf.Max(0f, Mathf.LerpUnclamped(0f, snapSpeed, 1f - Mathf.Abs(Movement.y / 0.1f)));

            // Pushes the velocity by the selected child's gap to Center.
            Movement += new Vector2(0f, Center.position.y - Content.GetChild(SelectedIndex).position.y) * t *
                        Time.fixedDeltaTime;
        }

        private void UpdateContentPosition()
        {
            Content.anchoredPosition += Movement;

            LimitContentPosition();
        }

        private void LimitContentPosition()
        {
            // No clamping during an override, so the jump from SelectItem stays in place.
            if (overrideSelectedIndex != -1) return;
            
            // Needs at least one child under Content.
            var first = Content.GetChild(0).GetComponent<RectTransform>();
            var last = Content.GetChild(Content.childCount - 1).GetComponent<RectTransform>();

            // The first child may not sit below center, and the last may not sit above it. Content
            // shifts so that child lands exactly on center.
            if (first.position.y < Center.position.y)
            {
                Content.position -= new Vector3(0f, first.position.y - Center.position.y);
            }
            else if (last.position.y > Center.position.y)
            {
                Content.position -= new Vector3(0f, last.position.y - Center.position.y);
            }
        }

        bool updateLayout;
        public void UpdateLayout()
        {
            updateLayout = true;
        }
        
        private void LateUpdate()
        {
            if (updateLayout)
                LayoutRebuilder.MarkLayoutForRebuild(Content);

            // The flag is cleared every frame, so many requests in one frame cause one rebuild.
            updateLayout = false;
        }
    }
}
