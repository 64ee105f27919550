/*
 * Counts scaled seconds since Start and shows them with two decimals each frame, so 12.3456
 * displays as 12.35.
 */
using TMPro;
using UnityEngine;

namespace Railways.UI
{
    public class ShowLevelTime : MonoBehaviour
    {
        TextMeshProUGUI textMesh;

        float time;

        void Start()
        {
            textMesh = GetComponent<TextMeshProUGUI>();
            time = 0;
        }

        void Update()
        {
            time += Time.deltaTime;
            textMesh.text = time.ToString("0.00");
        }
    }
}
