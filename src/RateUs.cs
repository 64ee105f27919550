/*
 * Rating prompt that hides itself on either button. Rate opens the store page for this app's
 * identifier on Android or asks iOSReviewRequest for a review on iPhone, doing nothing extra
 * elsewhere, then raises OnClickRateUs followed by OnClosed; Not Now raises only OnClosed.
 */
using System;
using UnityEngine;

namespace Railways
{
    public class RateUs : MonoBehaviour
    {
        public Action OnClosed { get; set; }
        public Action OnClickRateUs { get; set; }
        public void OnClick_NotNow()
        {
            gameObject.SetActive(false);
            OnClosed?.Invoke();
        }
        public void OnClick_RateUs()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL("market://details?id=" + Application.identifier);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                iOSReviewRequest.Request();
            }
            gameObject.SetActive(false);
            OnClickRateUs?.Invoke();
            OnClosed?.Invoke();
        }
    }
}
