/*
 * A main-menu button that opens the achievements UI. At Start it hides itself on every platform
 * except Android, so it can only be clicked there.
 */
using Railways.SDK.AchievementSystem;
using UnityEngine;
namespace Railways.UI.MainMenuSystem {
	public class AchievementButton : MonoBehaviour {
		void Start() {
			if(Application.platform != RuntimePlatform.Android)
				gameObject.SetActive(false);
		}

		public void OnClick() {
			AchievementsManager.ShowAchievementUI();
		}
	}
}
