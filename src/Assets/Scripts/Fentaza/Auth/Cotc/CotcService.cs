/*
 * Signs players in to the CotC cloud backend, either anonymously, by resuming a saved session or
 * through Facebook, and logs them out. Outcomes are reported through callback properties and
 * static events. Every login first runs Init, which lazily creates a persistent CotcGameObject and
 * caches the Cloud instance, then chains the actual login step with SelectMany. Successful logins
 * save the gamer id and secret to PlayerPrefs so a later anonymous Login resumes that gamer, and
 * set currentGamer, which Facebook linking, logout and profile calls rely on. Callbacks fire only
 * after the profile outline email has been fetched, and logout writes the placeholder credentials
 * back.
 */
using System;

using Facebook.Unity;
using UniRx;
using UnityEngine;
using CotcSdk;
using Fentaza.Auth.Cotc;
using Fentaza.Facebook;


namespace Fentaza.Auth.Cotc{
	/// <summary>
	/// Implements both the plain and the Facebook auth interfaces explicitly, so Login and Logout
	/// are only reachable through an IAuthService or IFacebookAuthService reference.
	/// </summary>
	public class CotcService : IAuthService, IFacebookAuthService{
		

		private const string GAMER_ID_SAVE_KEY = "COTCGamerId";
		private const string GAMER_SECRET_SAVE_KEY = "COTCGamerSecret";

		/// <summary>
		/// Placeholder id that marks "no saved session": IAuthService.Login compares the stored id
		/// with it, and LogoutStream writes it back.
		/// </summary>
		private const string DEFAULT_GAMER_ID = "GamerId";
		private const string DEFAULT_GAMER_SECRET = "GamerSecret";


		/// <summary>
		/// Created on the first Init call. LogoutStream dereferences it, so logging out requires an
		/// earlier Init.
		/// </summary>
		private CotcGameObject cotc = null;
		/// <summary>
		/// Cached by Init after the first GetCloud. ResumeSession, LoginAnonymous,
		/// LoginWithFacebook and GetServerTime use it directly, so they must run after Init has
		/// emitted.
		/// </summary>
		private Cloud Cloud = null;
		/// <summary>
		/// Set by every successful login and cleared on logout. LoginWithFacebookCredential uses it
		/// to choose between linking this gamer to Facebook and a fresh Facebook login.
		/// </summary>
		private Gamer currentGamer;
        private DomainEventLoop gamerLoop;

		public CotcService(){
            IsLoggedIn = false;
            IsFacebookLoggedIn = false;
		}

        public bool IsLoggedIn { get; private set; }
        public Action<IAuthResult> OnLogin { get; set; }
        public Action<IFacebookAuthResult> OnFacebookLogin { get; set; }
        public Action<IFacebookLogoutResult> OnFacebookLogout { get; set; }

			#region OnLoggedIn
        /// <summary>
        /// Static, so it is shared by all instances. isResumeSession is true only when
        /// IAuthService.Login resumed stored credentials; the Facebook flow always passes false.
        /// </summary>
        public delegate void OnLoggedInHandler(Gamer gamer, bool isResumeSession);
        public static event OnLoggedInHandler OnLoggedIn;
		#endregion

			#region OnLoggedOut
		/// <summary>
		/// Raised only by IAuthService.Logout; the Facebook logout path does not raise it.
		/// </summary>
		public delegate void OnLoggedOutHandler();
        public static event OnLoggedOutHandler OnLoggedOut;
		#endregion 

		/// <summary>
		/// Returns DEFAULT_GAMER_ID when nothing is stored. The setter persists immediately, so a
		/// crash after login still leaves a resumable id.
		/// </summary>
		private string GamerID{
			get{
				return PlayerPrefs.GetString(GAMER_ID_SAVE_KEY, DEFAULT_GAMER_ID);
			}set{
                Debug.Log("Set gamer id = " + value);
				PlayerPrefs.SetString(GAMER_ID_SAVE_KEY, value);
			}
		}

		/// <summary>
		/// Persists the secret in PlayerPrefs under the key used here, falling back to the
		/// placeholder when absent. ResumeSession sends it together with GamerID.
		/// </summary>
		private string GamerSecret{
			get{
                return PlayerPrefs.GetString(DEFAULT_GAMER_SECRET, DEFAULT_GAMER_SECRET);
			}set{
                Debug.Log("Set gamer secret");
                PlayerPrefs.SetString(DEFAULT_GAMER_SECRET, value);
			}
		}

        public bool IsFacebookLoggedIn
        {
            get;
            private set;
        }

        public Action<bool> OnLogout { get; set; }

        #region facebook
        /// <summary>
        /// Gets a token from FacebookService, then runs Init followed by
        /// LoginWithFacebookCredential. On success it stores credentials, sets both login flags and
        /// fetches the email. Both the email success and the email failure branch invoke
        /// OnLoggedIn, OnLogin and OnFacebookLogin, in that order.
        /// </summary>
        void IFacebookAuthService.Login()
        {
            FacebookService.LoginFacebook(token => {
                // Without a token the cloud is never contacted; only OnFacebookLogin hears about
                // the failure.
                if (token == null) {
                    if (OnFacebookLogin != null) {
                        OnFacebookLogin(new CotcFacebookAuthResult(new Exception("Login error")));
                    }
                    Debug.LogError("FB token is null");
                    return;
                }
                // The try only covers exceptions thrown while building and subscribing the chain.
                // Asynchronous failures from Init or the credential login arrive in the error
                // handler instead.
                try
                {
                    Init().SelectMany(next => {
                        return LoginWithFacebookCredential(token.UserId, token.TokenString);
                    })
                        .Subscribe(result => {
                            // Saving the Facebook gamer's credentials makes the next
                            // IAuthService.Login resume this gamer rather than create an anonymous
                            // one.
                            GamerID = result.gamer.GamerId;
                            GamerSecret = result.gamer.GamerSecret;
                            currentGamer = result.gamer;
                            IsFacebookLoggedIn = true;
                            IsLoggedIn = true;

                            FetchOutlineEmail(result.gamer)
                            .Subscribe(email => {
                                // An empty email is normalised to null so consumers see one "no
                                // email" value on the success path.
                                if (string.IsNullOrEmpty(email)) {
                                    email = null;
                                }

                                if (OnLoggedIn != null) {
                                    OnLoggedIn(result.gamer, false);
                                }

                                if (OnLogin != null) {
                                    OnLogin(new CotcAuthResult(
                                        result.gamer.GamerId,
                                        email, isSuccess: true
                                    ));
                                }

                                if (OnFacebookLogin != null) {
                                    OnFacebookLogin(new CotcFacebookAuthResult(token.TokenString, token.UserId, result.IsFirstLogin, isSuccess: true));
                                }
                            }, (ex) => {
                                // A failed email fetch still counts as a successful login. Here
                                // the email is passed as string.Empty rather than null.
                                Debug.LogError("Failed to fetch outline email!");
                                Debug.LogException(ex);
                                if (OnLoggedIn != null) {
                                    OnLoggedIn(result.gamer, false);
                                }

                                if (OnLogin != null) {
                                    OnLogin(new CotcAuthResult(
                                        result.gamer.GamerId,
                                        string.Empty, isSuccess: true
                                    ));
                                }

                                if (OnFacebookLogin != null) {
                                    OnFacebookLogin(new CotcFacebookAuthResult(token.TokenString, token.UserId, result.IsFirstLogin, isSuccess: true));
                                }
                            });
                            
                        }, err => {
                            // Covers any failure from Init or LoginWithFacebookCredential. Only
                            // OnFacebookLogin is told; OnLogin is not invoked and stored
                            // credentials are left unchanged.
                            if (OnFacebookLogin != null) {
                                OnFacebookLogin(new CotcFacebookAuthResult(new Exception("Login error")));
                            }

                        });
                }
                catch (Exception ex)
                {
                    Debug.LogError("Cloud save Exception at Login(): " + ex.GetType());
                    Debug.LogError("Exception stack trace: " + ex.StackTrace);
                    if (OnFacebookLogin != null) {
                        OnFacebookLogin(new CotcFacebookAuthResult(new Exception("Login error")));
                    }
                }

            });


        }

        /// <summary>
        /// Shares LogoutStream with IAuthService.Logout and reports the outcome to both OnLogout
        /// and OnFacebookLogout. It does not raise the static OnLoggedOut event.
        /// </summary>
        void IFacebookAuthService.Logout()
        {
            LogoutStream().Subscribe(obs =>{
                ActionExtensions.SafeInvokeCallback(OnLogout, true);
                ActionExtensions.SafeInvokeCallback(OnFacebookLogout, new CotcFacebookLogoutResult(isSuccess: true));
            }, (ex) => {
                ActionExtensions.SafeInvokeCallback(OnLogout, false);
                ActionExtensions.SafeInvokeCallback(OnFacebookLogout, new CotcFacebookLogoutResult(isSuccess: false));
            },
            () =>{
            });
        }
        #endregion facebook

        #region IAuthService

        /// <summary>
        /// Chooses between resuming and an anonymous login before Init runs. Because
        /// Observable.Create defers its body until subscription, ResumeSession and LoginAnonymous
        /// only touch Cloud after Init has emitted it.
        /// </summary>
        void IAuthService.Login()
        {
            bool isResumeSession = false;
            IObservable<Gamer> observable;
            // On a fresh install PlayerPrefs returns "GamerId", which equals the placeholder, so
            // the login is anonymous. After any successful login the real id is stored, so the
            // session is resumed.
            if (GamerID != DEFAULT_GAMER_ID)
            {
                Debug.Log("Gamer id = " + GamerID);
                observable = ResumeSession();
                isResumeSession = true;
            }
            else
            {
                observable = LoginAnonymous();
            }

            Init()
                .SelectMany(next => { return observable; })
                .Subscribe(obj => {
                currentGamer = obj;

                GamerID = obj.GamerId;
                GamerSecret = obj.GamerSecret;
                // Derived from the gamer's network, so a resumed session of a Facebook-linked
                // gamer also counts as Facebook-logged-in.
                IsFacebookLoggedIn = obj.Network == LoginNetwork.Facebook;
                IsLoggedIn = true;


                FetchOutlineEmail(obj)
                .Subscribe(email => {
                    if (string.IsNullOrEmpty(email)){
                        email = null;
                    }

                    if (OnLoggedIn != null) {
                        OnLoggedIn(obj, isResumeSession);
                    }

                    if (OnLogin != null) {
                        OnLogin(new CotcAuthResult(
                        obj.GamerId,
                        email, isSuccess: true));
                    }
                }, (ex) => {

                    // On this path only OnLogin is invoked, with string.Empty as the email.
                    Debug.LogError("Failed to fetch outline email!");
                    Debug.LogException(ex);
                    if (OnLogin != null) {
                        OnLogin(new CotcAuthResult(
                            obj.GamerId,
                            string.Empty, isSuccess: true));
                    }
                });
            }, (ex) => {
                // Failure of Init, resume or anonymous login reports an empty id and email. Stored
                // credentials stay as they were, so the next call tries to resume again.
                if (OnLogin != null) {
                    OnLogin(new CotcAuthResult(string.Empty, string.Empty, false));
                }
            });

        }

        /// <summary>
        /// Raises the static OnLoggedOut before invoking OnLogout(true). On failure only
        /// OnLogout(false) is called.
        /// </summary>
        void IAuthService.Logout() {
            LogoutStream()
                .Subscribe(obs =>{
                
                if (OnLoggedOut != null) {
                    OnLoggedOut();
                }

                ActionExtensions.SafeInvokeCallback(OnLogout, true);
            }, (ex) => {
                ActionExtensions.SafeInvokeCallback(OnLogout, false);
           }, () => {
            });
        }

        #endregion IAuthService

        /// <summary>
        /// The body runs on each subscription. The host GameObject is created once and marked
        /// DontDestroyOnLoad so it survives scene changes, and the cloud lookup is deferred to the
        /// next frame. Returning Disposable.Empty means unsubscribing does not cancel pending work.
        /// </summary>
        private IObservable<Cloud> Init()
        {
            return Observable.Create<Cloud>(obs =>
            {

                if (cotc == null)
                {
                    GameObject obj = new GameObject("CotCsdk");
                    GameObject.DontDestroyOnLoad(obj);
                    cotc = obj.AddComponent<CotcGameObject>();
                }

                Observable.NextFrame().Subscribe(x =>
                {
                    // After the first call the cached Cloud is emitted without calling GetCloud
                    // again.
                    if (Cloud != null)
                    {
                        obs.OnNext(Cloud);
                        obs.OnCompleted();
                    }
                    else
                    {
                        cotc.GetCloud().Done(cloud =>
                        {
                            Cloud = cloud;
                            obs.OnNext(Cloud);
                            obs.OnCompleted();
                        });
                    }

                });

                return Disposable.Empty;

            });
        }

        /// <summary>
        /// Sends the stored id and secret. Errors are forwarded so IAuthService.Login reports a
        /// failed login.
        /// </summary>
        private IObservable<Gamer> ResumeSession()
        {
            return Observable.Create<Gamer>(obs =>
            {

                Cloud.ResumeSession(GamerID, GamerSecret, null)
                .Done(gamer =>
                {
                    obs.OnNext(gamer);
                    obs.OnCompleted();
                }, (ex) =>
                {
                    obs.OnError(ex);
                });

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// The only call passes no arguments, so it logs in anonymously with the options from
        /// CreateLoginOptions and forwards the gamer or the error.
        /// </summary>
        private IObservable<Gamer> LoginAnonymous(string gamerId = null, string gamerSecret = null)
        {
            return Observable.Create<Gamer>(obs =>
            {
                Bundle options = CreateLoginOptions();
                if (gamerId == null || gamerSecret == null)
                {
                    Cloud.LoginAnonymously(options)
                        .Done(gamer =>
                        {
                            Debug.Log("Gamer id = " + gamer.GamerId);
                            obs.OnNext(gamer);
                            obs.OnCompleted();
                        }, (ex) =>
                        {
                            obs.OnError(ex);
                        });
                }


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Reads profile.email from the gamer's outline and emits it, possibly null or empty.
        /// Callers normalise the value and treat an error as a successful login without email.
        /// </summary>
        private IObservable<string> FetchOutlineEmail(Gamer gamer)
        {
            return Observable.Create<string>(obs =>
            {
                gamer.Profile.Outline()
                .Done(outlineRes => {
                    string networkId = (string)outlineRes["profile"]["email"];
                    Debug.Log("Network ID = " + networkId);
                    obs.OnNext(networkId);
                    obs.OnCompleted();
                }, (ex) =>
                {
                    obs.OnError(ex);
                });
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Removes the Facebook link from currentGamer and emits a single Unit once the server
        /// confirms. It requires a logged-in gamer.
        /// </summary>
        private IObservable<Unit> UnlinkFacebook()
        {
            return Observable.Create<Unit>(obs =>
            {

                currentGamer.Account.Unlink(LoginNetwork.Facebook)
                .Done(x =>{
                    obs.OnNext(Unit.Default);
                    obs.OnCompleted();
                    Debug.Log("unlinked");
                });

                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Builds the extra login parameters sent with both anonymous and Facebook logins. Under
        /// thenBatch it names the CreateCloudSaveKey batch in the private domain, with a params
        /// object holding CloudSaveKey "CloudSave" and CloudSaveValue "Empty value".
        /// </summary>
        private Bundle CreateLoginOptions()
        {
			Bundle saveValueOptions = Bundle.CreateObject();
			saveValueOptions["CloudSaveKey"] = "CloudSave";
			saveValueOptions["CloudSaveValue"] = "Empty value";

			Bundle command = Bundle.CreateObject();
			command["domain"] = "private";
			command["name"] = "CreateCloudSaveKey";
			command["params"] = saveValueOptions;

			Bundle createCloudSave = Bundle.CreateObject();
			createCloudSave["thenBatch"] = command;
            //to prevent auth.createAccount to launch approval email template
            createCloudSave["noBusinessManager"] = true;

            return createCloudSave;
        }

        /// <summary>
        /// Obtains the cloud from the component rather than the cached field and logs out
        /// currentGamer. It then resets the stored credentials to the placeholders, so the next
        /// IAuthService.Login starts an anonymous session, and clears both flags.
        /// </summary>
        private IObservable<Unit> LogoutStream()
        {
            return Observable.Create<Unit>(obs =>
            {

                cotc.GetCloud().Done(cloud => {
                    cloud.Logout(currentGamer).Done(done => {
                        GamerID = DEFAULT_GAMER_ID;
                        GamerSecret = DEFAULT_GAMER_SECRET;
                        currentGamer = null;
                        IsLoggedIn = false;
                        IsFacebookLoggedIn = false;
                        obs.OnNext(Unit.Default);
                        obs.OnCompleted();
                    });
                }, (obj) => {
                    obs.OnError(obj);
                });

                return Disposable.Empty;
            });
        }
        #region cotc login credentials
        /// <summary>
        /// Logs in through the Facebook network and always emits IsFirstLogin false. Errors are
        /// cast to CotcException and rewrapped with their code and information in the message.
        /// </summary>
        private IObservable<FacebookLoginResult> LoginWithFacebook(string userId, string facebookToken)
        {
            return Observable.Create<FacebookLoginResult>((obs) =>
            {
                Bundle extraLoginParams = CreateLoginOptions();

                Cloud.Login(LoginNetwork.Facebook, userId, facebookToken, false, extraLoginParams)
                .Done(gamer => {
                    Debug.Log("Gamer id = " + gamer.GamerId);
                    obs.OnNext(new FacebookLoginResult(gamer, false));
                    obs.OnCompleted();
                }, ex =>
                {
                    CotcException cotcException = (CotcException)ex;
                    obs.OnError(new Exception("Failed to link: " + cotcException.ErrorCode + " (" + cotcException.ErrorInformation + ")"));
                });


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// With a current gamer, it tries to convert that gamer into a Facebook account and emits
        /// IsFirstLogin true on success. If the server answers that the Facebook user already
        /// exists, it falls back to logging in that other gamer. Without a current gamer it
        /// performs a plain Facebook login.
        /// </summary>
        private IObservable<FacebookLoginResult> LoginWithFacebookCredential(string userId, string facebookToken) {
            return Observable.Create<FacebookLoginResult>(obs => {
                if (currentGamer != null){
					//link existing gamer to facebook
                    currentGamer.Account.Convert(LoginNetwork.Facebook.Describe(), userId, facebookToken, null)
                    .Done(linkres => {
                        Debug.Log("Linkres = " + linkres.ToString());
                        Debug.Log("Gamer id =" + currentGamer.GamerId);
                        Debug.Log("Network = " + currentGamer.Network);
                            obs.OnNext(new FacebookLoginResult(currentGamer, true));
                        obs.OnCompleted();
                    }, ex =>
                    {
                            CotcException cotcException = ex as CotcException;
                            if (cotcException == null) {
                                Debug.LogError("CotcException error is null");
                                obs.OnError(new Exception());
                                return;
                            }
                            Debug.Log("Cotc Error code: " + cotcException.ErrorCode.ToString());


                            // Network failures end the attempt here, without trying the fallback
                            // login.
                            if (cotcException.ErrorCode == ErrorCode.NetworkError) {
                                obs.OnError(new Exception("Cloud save network error"));
                                return;
                            }

                            //read the cotc server data "message" string
                            //then figure out what happened using the server response string
                            string serverResponseStr =  !(cotcException.ServerData != null && cotcException.ServerData["message"] != null) ? null : cotcException.ServerData["message"].ToString();


                            // The comparison includes the surrounding quote characters, so the
                            // message must match exactly as ToString renders it.
                            if (serverResponseStr != null && String.Equals(serverResponseStr, "\"UserExists\"")) {
                                Debug.Log("user already registered");
                                //the user has linked his/her account to another gamer account
                                //now log in to the previously linked facebook account
                                LoginWithFacebook(userId, facebookToken).Subscribe(next => {
                                    obs.OnNext(next);
                                    obs.OnCompleted();
                                }, exc => {
                                    obs.OnError(exc);
                                });
                            }
                            else
                            {
                                obs.OnError(new Exception("Error in cotc connecting"));
                            }
                    });
                }
                else {
                    //no active gamer id, facebook login fresh
                    LoginWithFacebook(userId, facebookToken).Subscribe(next => {
                        obs.OnNext(next);
                        obs.OnCompleted();
                    }, exc => {
                        obs.OnError(exc);
                    }
                    );
                }

                return Disposable.Empty;
            });
        

        }



        #endregion
        #region server time
        /// <summary>
        /// Pings the cloud after Init and reads the "utc" field. DateTime.Parse turns an
        /// offset-bearing string into local time, and ToUniversalTime converts it back, so the
        /// callback always receives a UTC value.
        /// </summary>
        public void GetServerTime(Action<IGetTimeResult> onGetTime)
        {
            Init().Subscribe(x => {
                Cloud.Ping().Done(result => {

                    if (Debug.isDebugBuild)
                        Debug.Log("Success: " + result.ToString());

                    string serverStrUTC = result["utc"].AsString();

                    DateTime serverLocalTime = DateTime.Parse(serverStrUTC);
                    DateTime serverDateTime = serverLocalTime.ToUniversalTime();

                    var successResult = new CotcGetTimeResult(serverDateTime, isSuccess: true);
                    if (onGetTime != null)
                        onGetTime(successResult);

                    if (Debug.isDebugBuild) {
                        Debug.Log("serverTime: " + serverStrUTC);
                        Debug.Log("serverDateTime: " + serverDateTime.ToString());
                    }

                }, error => {
                    var errorResult = new CotcGetTimeResult(isSuccess: false, error: error);
                    if (onGetTime != null)
                        onGetTime(errorResult);

                    Debug.LogError("Error: " + error.ToString());
                });
            });
        }
        #endregion

        /// <summary>
        /// Reads the avatar URL from the current gamer's profile and downloads it with
        /// ObservableWWW, emitting the texture. HTTP failures are logged with their status code
        /// before the error is forwarded. It requires currentGamer to be set.
        /// </summary>
        private IObservable<Texture2D> FetchProfilePictureFromCotcServer()
        {
            return Observable.Create<Texture2D>(obs => {
                currentGamer.Profile.Get().Done(res => {
					string url = res["avatar"];
					ObservableWWW.GetWWW(url).Subscribe(res2 => {
						Debug.Log("Downloaded COTC avatar successfully");
						obs.OnNext(res2.texture);
						obs.OnCompleted();
					}, ex =>
					{
						if (ex is WWWErrorException) {
							Debug.LogError("Texture Link Not Found : " + res["avatar"] + "\n" + ((WWWErrorException)ex).StatusCode + "\n" + ((WWWErrorException)ex).RawErrorMessage);
						}

						obs.OnError(ex);
					});
                }, ex => {
                    Debug.LogError("Cannot get gamer profile!");
                    obs.OnError(ex);
                });

                return Disposable.Empty;
            });
        }
        /// <summary>
        /// Pairs the logged-in gamer with IsFirstLogin, which is true only when an existing gamer
        /// was converted to Facebook. The value is forwarded to OnFacebookLogin.
        /// </summary>
        private struct FacebookLoginResult {
            public readonly Gamer gamer;
            public readonly bool IsFirstLogin;
            public FacebookLoginResult(Gamer gamer, bool isFirstLogin) {
                this.gamer = gamer;
                this.IsFirstLogin = isFirstLogin;
            }
        }
    }

}
