// The game's log-in front over the AuthBase back ends on its object: the first (CotC/XtraLife) is primary, the others (PlayFab) log in alongside.
using System;
using System.Linq;
using UniRx;

namespace Fentaza.Auth
{
    /// <summary>
    /// The back ends are the AuthBase components on the same GameObject, in component order. Index
    /// 0 is the primary, and only its events reach OnLoginE, OnLogoutE and the Facebook callbacks.
    /// </summary>
    public class TTAuth : Singleton<TTAuth>
    {
        public static event Action OnLoginE;
        public static event Action OnLogoutE;

        AuthBase[] backEnds;
        AuthBase primary;
        Action<IFacebookAuthResult> onFacebookLogin;
        Action<IFacebookLogoutResult> onFacebookLogout;

        public string PrimaryUserId { get { return primary.UserId; } }
        public string XtralifeId { get { return GetComponent<CotcAuth>().UserId; } }
        public string FacebookId { get { return primary.FacebookId; } }
        public bool IsFacebookLoggedIn { get { return primary.IsFacebookLoggedIn; } }

        void Awake()
        {
            // At least one AuthBase component is needed; with none, backEnds[0] throws. Init runs
            // on every back end before any handler is attached to the primary.
            backEnds = GetComponents<AuthBase>();
            primary = backEnds[0];
            foreach (var backEnd in backEnds)
                backEnd.Init();
            primary.OnLogin += res => { if (res.IsSuccess && OnLoginE != null) OnLoginE(); };
            primary.OnLogout += done => { if (done && OnLogoutE != null) OnLogoutE(); };
            // Take clears the pending field before invoking it, so each registered callback fires
            // for one result only. A callback that registers another during the call waits for the
            // next result.
            primary.OnFacebookLogin += res => Take(ref onFacebookLogin)?.Invoke(res);
            primary.OnFacebookLogout += res => Take(ref onFacebookLogout)?.Invoke(res);
        }

        /// <summary>
        /// Reads a field and clears it in one step; returns null when nothing is pending.
        /// </summary>
        static T Take<T>(ref T pending) where T : class
        {
            var taken = pending;
            pending = null;
            return taken;
        }

        public void SetAppEnvData(AppEnvironmentData data)
        {
            foreach (var backEnd in backEnds)
                backEnd.Env = data.ENV;
        }

        public void Login()
        {
            foreach (var backEnd in backEnds)
                backEnd.Login();
        }

        // Logs in every back end; gives the primary's result once all have answered, or fails when the primary did.
        public IObservable<IAuthResult> LoginStream()
        {
            return Observable.Create<IAuthResult>(obs =>
            {
                // Take(1) keeps only each back end's first OnLogin after subscription, then
                // detaches its handler.
                var answers = backEnds.Select(b => Observable.FromEvent<IAuthResult>(h => b.OnLogin += h, h => b.OnLogin -= h).Take(1));
                // Zip waits until every back end has answered once and keeps back-end order, so
                // results[0] is the primary's. A failure of any other back end is ignored: if the
                // primary succeeds and PlayFab fails, the stream still emits success.
                var subscription = Observable.Zip(answers.ToArray())
                    .Select(results => results[0])
                    .SelectMany(res => res.IsSuccess ? Observable.Return(res) : Observable.Throw<IAuthResult>(res.Error ?? new Exception("Login failed")))
                    .Subscribe(obs);
                // Login runs only after the subscription is attached, so no answer can arrive
                // before the handlers exist. Disposing detaches the handlers but does not cancel
                // the logins.
                Login();
                return subscription;
            });
        }

        public void LoginWithFacebook(Action<IFacebookAuthResult> onResult)
        {
            // += combines this callback with any still pending, so two calls made before the
            // answer both receive the one result.
            onFacebookLogin += onResult;
            primary.LoginWithFacebook();
        }

        public void LogoutFacebook(Action<IFacebookLogoutResult> onResult)
        {
            onFacebookLogout += onResult;
            primary.LogoutFromFacebook();
        }

        public void GetServerTime(Action<IGetTimeResult> onGetTime)
        {
            primary.GetServerTime(onGetTime);
        }
    }
}
