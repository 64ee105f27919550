// Stand-in for the Google Play licensing service (not the real plug-in): it never grants a licence.
using System;

namespace PlayLicensing
{
    public enum LicenseResponse { Licensed, NotLicensed }

    public static class LicenseChecker
    {
        public static void Check(Action<LicenseResponse> callback) => callback(LicenseResponse.NotLicensed);
    }
}
