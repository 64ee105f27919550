/*
 * Privacy policy panel: the two link buttons open inspector-set URLs, and Accept or Reject records
 * the opt-in or opt-out with SDKManager before raising OnClosed, so listeners run after the choice
 * is stored.
 */
using Railways.SDK;
using System;
using UnityEngine;

namespace Railways
{
    public class PrivacyPolicy : MonoBehaviour
    {
        [SerializeField]
        string TermsAndServiceLink = "";
        [SerializeField]
        string PrivacyPolicyLink = "";

        public Action OnClosed { get; set; }

        public void OnClick_TermsAndService()
        {
            Application.OpenURL(TermsAndServiceLink);
        }

        public void OnClick_PrivacyPolicy()
        {
            Application.OpenURL(PrivacyPolicyLink);
        }

        public void OnClick_Accept()
        {
            SDKManager.PrivacyPolicy_OptIn();
            OnClosed?.Invoke();
        }

        public void OnClick_Reject()
        {
            SDKManager.PrivacyPolicy_OptOut();
            OnClosed?.Invoke();
        }
    }
}
