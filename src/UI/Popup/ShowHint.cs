/*
 * A one-time hint popup. On first start it shows after the level transition ends, or after a short
 * wait if no transition is running. While shown it pauses time and mutes sound, and hiding
 * restores both.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Railways.UI.Popup {
	public class ShowHint : PopupScreenBase {
		[SerializeField] float initialWait = 0.05f;
		[SerializeField] GameObject hintMessage;

		/// <summary>
		/// Static and in memory only, so each hint shows at most once per run, keyed by the hash of
		/// its object's name. Objects with the same name share one entry, and a missing entry means
		/// show.
		/// </summary>
		static Dictionary<int, bool> DisplayHintDict = new Dictionary<int, bool>();
		int HintID => gameObject.name.GetHashCode();
		bool DisplayHint {
			get {
				if(!DisplayHintDict.ContainsKey(HintID)) return true;

				return DisplayHintDict[HintID];
			}
			set {
				if(DisplayHintDict.ContainsKey(HintID))
					DisplayHintDict[HintID] = value;
				else DisplayHintDict.Add(HintID, value);
			}
		}

		void Start() {
			if(DisplayHint) {
				// The flag is set before showing, so a reload of the same hint object is
				// deactivated.
				DisplayHint = false;

				// During a transition, showing is deferred to the transition's end event.
				if(LevelTransition.Instance.LevelTransitionActive) {
					LevelTransition.Instance.OnTransitionEnded += Show;
					LevelTransition.Instance.OnTransitionEnded += RemoveLevelTransitionEvent;
				} else Helper.CoroutinedFunctions.WaitFor(initialWait, Show);
			} else {
				gameObject.SetActive(false);
			}
		}

		void RemoveLevelTransitionEvent() {
			LevelTransition.Instance.OnTransitionEnded -= Show;
		}

		public override void Show() {
			base.Show();

			hintMessage.SetActive(true);
			// Time.timeScale 0 pauses scaled time while the hint is up. Hide resets it to 1, not
			// to any earlier value.
			Time.timeScale = 0;
			SoundManager.GlobalSoundVolume = 0;
		}

		public override void Hide() {
			base.Hide();

			hintMessage.SetActive(false);
			Time.timeScale = 1;
			SoundManager.GlobalSoundVolume = 1;
		}
	}
}
