/*
 * Popup base in which Show activates the object, while Hide only raises OnHide and leaves any
 * deactivation to listeners or subclasses.
 */
using System;
using UnityEngine;

namespace Railways.UI.Popup {
	public class PopupScreenBase : MonoBehaviour {
		public int Index { get; set; }
		public Action<PopupScreenBase> OnHide { get; set; }

		public virtual void Init() {
			Show();
		}

		public virtual void Show() {
			gameObject.SetActive(true);
		}

		public virtual void Hide() {
			OnHide?.Invoke(this);
		}
	}
}
