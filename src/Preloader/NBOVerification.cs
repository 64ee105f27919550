/*
 * Turns the result of a PlayPassLicenseCheck into UI outcomes: a licensed result raises
 * OnCompleted, an error shows the error window with the check's message, and a not-licensed result
 * raises nothing. StartVerificationProcess reuses a response the check already holds, and
 * otherwise subscribes and starts the check so OnReceive runs when the answer arrives.
 */
using System;
using TMPro;
using UnityEngine;

namespace Railways.Preloader
{
    public class NBOVerification : MonoBehaviour
    {
        public Action OnCompleted { get; set; }

        [SerializeField] PlayPassLicenseCheck licenceCheck = default;

        [SerializeField] GameObject errorWindow = default;
        [SerializeField] TextMeshProUGUI errorText = default;

        public void StartVerificationProcess()
        {
            // Hidden at each start so an error from an earlier attempt does not stay on screen.
            errorWindow.SetActive(false);

            if (licenceCheck.RecievedResponse)
            {
                OnReceive(licenceCheck.Response);
            }
            else
            {
                licenceCheck.OnRecievedResponse += OnReceive;
                licenceCheck.InitVerification();
            }
        }

        public void Reverify()
        {
            licenceCheck.Reverify();
        }

        void OnReceive(PlayPassLicenseCheck.Result result)
        {
            switch (result)
            {
                case PlayPassLicenseCheck.Result.Licensed:
                    OnLicensed();
                    break;
                case PlayPassLicenseCheck.Result.NotLicensed:
                    OnEnded();
                    break;
                case PlayPassLicenseCheck.Result.Error:
                    OnError();
                    break;
                default:
                    break;
            }
        }

        void OnLicensed()
        {
            OnCompleted?.Invoke();
        }

        void OnEnded()
        {
            //unlicensed user
        }

        void OnError()
        {
            // Both references are tested before use, so either may be left unassigned.
            if (errorWindow)
                errorWindow.SetActive(true);
            if (errorText)
                errorText.text = licenceCheck.errorMessage;
        }
    }
}
