// The game's login singleton: a local account kept in PlayerPrefs (anonymous id, optional local Facebook link), server time from the clock.
using System;
using UniRx;
using UnityEngine;

namespace Fentaza.Auth
{
    public class TTAuth : Singleton<TTAuth>
    {
        const string UserIdKey = "TTAuth.UserId";
        const string FacebookIdKey = "TTAuth.FacebookId";

        public static event Action OnLoginE;
        public static event Action OnLogoutE;

        AppEnvironmentData envData;

        public bool IsLoggedIn { get; private set; }
        public string PrimaryUserId { get; private set; }
        public string XtralifeId { get { return PrimaryUserId; } }
        public string FacebookId { get { return PlayerPrefs.GetString(FacebookIdKey, string.Empty); } }
        public bool IsFacebookLoggedIn { get { return !string.IsNullOrEmpty(FacebookId); } }

        public void SetAppEnvData(AppEnvironmentData data)
        {
            envData = data;
        }

        public void Login()
        {
            Login(null);
        }

        void Login(Action<IAuthResult> onDone)
        {
            var id = PlayerPrefs.GetString(UserIdKey, string.Empty);
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(UserIdKey, id);
                PlayerPrefs.Save();
            }
            PrimaryUserId = id;
            IsLoggedIn = true;
            if (onDone != null) onDone(new CotcAuthResult(id, FacebookId));
            if (OnLoginE != null) OnLoginE();
        }

        public IObservable<IAuthResult> LoginStream()
        {
            return Observable.Create<IAuthResult>(obs =>
            {
                Login(res =>
                {
                    obs.OnNext(res);
                    obs.OnCompleted();
                });
                return Disposable.Empty;
            });
        }

        public void LoginWithFacebook(Action<IFacebookAuthResult> onResult)
        {
            if (!IsLoggedIn) Login(null);
            bool first = !IsFacebookLoggedIn;
            if (first)
            {
                PlayerPrefs.SetString(FacebookIdKey, "fb-" + PrimaryUserId);
                PlayerPrefs.Save();
            }
            var result = new CotcFacebookAuthResult(string.Empty, FacebookId, first);
            if (onResult != null) onResult(result);
            if (OnLoginE != null) OnLoginE();
        }

        public void LogoutFacebook(Action<IFacebookLogoutResult> onResult)
        {
            PlayerPrefs.DeleteKey(FacebookIdKey);
            PlayerPrefs.Save();
            if (onResult != null) onResult(new CotcFacebookLogoutResult(true, null));
            if (OnLogoutE != null) OnLogoutE();
        }

        public void GetServerTime(Action<IGetTimeResult> onGetTime)
        {
            if (onGetTime != null) onGetTime(new CotcGetTimeResult(DateTime.UtcNow));
        }
    }
}
