// PlayFab sign-in by device id (account created on first login); server time is the device's UTC clock.
using System;
using PlayFab;
using PlayFab.ClientModels;

namespace Fentaza.Auth
{
    /// <summary>
    /// Login state is not kept here: IsLoggedIn asks the PlayFab client, so it reflects any login
    /// made through PlayFabClientAPI.
    /// </summary>
    public class PFAuthService : IAuthService
    {
        private readonly string deviceId;
        private readonly string deviceModel;
        private readonly string operatingSystem;

        public Action<IAuthResult> OnLogin { get; set; }
        public Action<bool> OnLogout { get; set; }

        public bool IsLoggedIn
        {
            get { return PlayFabClientAPI.IsClientLoggedIn(); }
        }

        /// <summary>
        /// These values go unchanged into every login request. deviceId selects the account, so a
        /// different id logs in to, or creates, a different account.
        /// </summary>
        public PFAuthService(string deviceId, string deviceModel, string operatingSystem)
        {
            this.deviceId = deviceId;
            this.deviceModel = deviceModel;
            this.operatingSystem = operatingSystem;
        }

        public void Login()
        {
            var request = new LoginWithAndroidDeviceIDRequest
            {
                AndroidDeviceId = deviceId,
                AndroidDevice = deviceModel,
                OS = operatingSystem,
                CreateAccount = true
            };
            // Both outcomes go through OnLogin. Success carries the PlayFab id; failure carries an
            // exception built from PlayFab's error report. With no handler set, the result is
            // dropped.
            PlayFabClientAPI.LoginWithAndroidDeviceID(request,
                result => { if (OnLogin != null) OnLogin(new PFAuthResult(result.PlayFabId)); },
                error => { if (OnLogin != null) OnLogin(new PFAuthResult(new Exception(error.GenerateErrorReport()))); });
        }

        public void Logout()
        {
            // Clearing the stored credentials makes IsLoggedIn false. OnLogout then reports true,
            // because this step has no failure path here.
            PlayFabClientAPI.ForgetAllCredentials();
            if (OnLogout != null) OnLogout(true);
        }

        public void GetServerTime(Action<IGetTimeResult> onGetTime)
        {
            // The callback runs before this method returns, with no network call.
            if (onGetTime != null) onGetTime(new CotcGetTimeResult(DateTime.UtcNow));
        }
    }
}
