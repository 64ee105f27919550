/*
 * Editor tinting helper: OnValidate pushes darkColor to every graphic in DarkGroup and lightColor
 * to every graphic in LightGroup, skipping empty slots, so changing a color in the inspector
 * recolors its whole group.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Railways.UI
{
    [ExecuteInEditMode]
    public class TintUIColor : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs keeps colors saved under the old field names.
        /// </summary>
        [FormerlySerializedAs("groupAColor")]
        [SerializeField] Color darkColor = Color.white;
        [FormerlySerializedAs("groupBColor")]
        [SerializeField] Color lightColor = Color.white;

        [SerializeField] MaskableGraphic[] DarkGroup;
        [SerializeField] MaskableGraphic[] LightGroup;

        private void OnValidate()
        {
            for (int i = 0; i < DarkGroup.Length; i++)
            {
                if (DarkGroup[i])
                    DarkGroup[i].color = darkColor;
            }

            for (int i = 0; i < LightGroup.Length; i++)
            {
                if (LightGroup[i])
                    LightGroup[i].color = lightColor;
            }
        }
    }
}
