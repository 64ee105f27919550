/*
 * Starts a license check through LicenseChecker and turns the answer into a three-way Result,
 * stores it, sets RecievedResponse and raises OnRecievedResponse.
 */
using System;
using PlayLicensing;
using UnityEngine;

namespace Railways
{
    public class PlayPassLicenseCheck : MonoBehaviour
    {
        public enum Result { Licensed, NotLicensed, Error }

        public bool RecievedResponse { get; private set; }
        public Result Response { get; private set; }
        public Action<Result> OnRecievedResponse { get; set; }
        public string errorMessage;

        public void InitVerification()
        {
            LicenseChecker.Check(Receive);
        }

        public void Reverify()
        {
            // Clears the flag so waiting code sees the new check as pending.
            RecievedResponse = false;
            InitVerification();
        }

        void Receive(LicenseResponse response)
        {
            // Any answer other than Licensed or NotLicensed becomes Error.
            Response = response == LicenseResponse.Licensed ? Result.Licensed
                : response == LicenseResponse.NotLicensed ? Result.NotLicensed : Result.Error;
            // Set only on Error; a later successful check leaves the old message in place.
            if (Response == Result.Error)
                errorMessage = $"License check failed: {response}. Check your connection and retry.";
            RecievedResponse = true;
            OnRecievedResponse?.Invoke(Response);
        }
    }
}
