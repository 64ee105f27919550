/*
 * Forwards left and right arrow clicks to subscribers through two callbacks, and fades the arrows'
 * CanvasGroup alpha with a DOTween tween lasting fadeDuration.
 */
using System;
using DG.Tweening;
using UnityEngine;
namespace Railways.UI.MainMenuSystem {
	public class ArrowButtonsUI : MonoBehaviour {
		[SerializeField] float fadeDuration = 0.5f;
		[SerializeField] CanvasGroup group;

		public Action OnLeftArrowClicked { get; set; }
		public Action OnRightArrowClicked { get; set; }

		public void LeftArrowClicked() {
			OnLeftArrowClicked?.Invoke();
		}

		public void RightArrowClicked() {
			OnRightArrowClicked?.Invoke();
		}

		/// <summary>
		/// Only alpha is tweened. The group's interactable and blocksRaycasts flags are left
		/// unchanged, so faded-out arrows can still receive clicks.
		/// </summary>
		public void FadeIn() {
			group.DOFade(1, fadeDuration);
		}

		public void FadeOut() {
			group.DOFade(0, fadeDuration);
		}
	}
}
