/*
 * Swaps an Image between two sprites: UpdateToggle shows activeSprite when CheckFunc returns
 * shouldBeTrue and disabledSprite otherwise, including when CheckFunc is unset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI
{
    public class ToggleButton : MonoBehaviour
    {
        /// <summary>
        /// With false here, a CheckFunc returning false shows the active sprite.
        /// </summary>
        [SerializeField] bool shouldBeTrue = true;
        [SerializeField] Image target = default;
        [SerializeField] Sprite activeSprite = default;
        [SerializeField] Sprite disabledSprite = default;

        public Func<bool> CheckFunc { get; set; }

        public void UpdateToggle()
        {
            if (!target) return;

            if (CheckFunc != null && CheckFunc() == shouldBeTrue)
            {
                target.sprite = activeSprite;
            }
            else
            {
                target.sprite = disabledSprite;
            }
        }
    }
}
