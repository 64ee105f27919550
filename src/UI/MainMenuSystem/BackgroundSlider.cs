/*
 * Each physics step, moves this background vertically toward a target height. The target is the
 * distance between the scroll list's first content child and the list's Center, scaled by
 * DistanceMultiply, so the background drifts as the list scrolls.
 */
using System;
using Helper;
using Railways.UI.MainMenuSystem;
using UnityEngine;
namespace Railways.UI.MainMenuSystem {
	public class BackgroundSlider : MonoBehaviour {
		[SerializeField] float DistanceMultiply = 1;
		[SerializeField]
		[Range(0,1)]
		float SmoothnessFactor = 1f;
		
		[SerializeField]
		ScrollList List;
		
		[SerializeField]
		Transform ContentBox;
		
		Vector3 localPos;

		void FixedUpdate() {
			if(ContentBox && ContentBox.childCount > 0) {
				float targetY = (ContentBox.GetChild(0).position - List.Center.transform.position).magnitude * DistanceMultiply;

				localPos = transform.localPosition;
				// The object moves a fraction (1.01 − SmoothnessFactor) of the remaining gap each
				// step. For example, with a target of 4, a current y of 0 and a smoothness of 0.5,
				// y becomes 2.04. A smoothness of 1 gives 1% per step.
				localPos.y += (targetY - localPos.y) * (1.01f - SmoothnessFactor);
				transform.localPosition = localPos;
			}
		}
	}
}
