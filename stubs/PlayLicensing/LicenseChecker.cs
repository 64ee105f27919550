// Stand-in for the Google Play licensing service (not the real service): it never grants a licence.
using System;

namespace PlayLicensing
{
    public enum LicenseResponse { Licensed, NotLicensed, ServiceUnavailable }

    public static class LicenseChecker
    {
        // Set to simulate an unreachable service (answers ServiceUnavailable instead of NotLicensed).
        public static bool Offline;

        public static void Check(Action<LicenseResponse> callback) =>
            callback(Offline ? LicenseResponse.ServiceUnavailable : LicenseResponse.NotLicensed);

        public static void ResetState() => Offline = false;
    }
}
