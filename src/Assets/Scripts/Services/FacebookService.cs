/*
 * Wraps Facebook SDK setup and login in UniRx observables and builds a full friends list through
 * the Graph API. Every entry point first chains InitStream into LoginFacebookStream with
 * SelectMany, so no login or API call runs before the SDK reports it is initialized. LoginFacebook
 * passes the outcome to both the static event and the caller's callback. The friend fetch follows
 * each page's paging.next link, adding to one shared list and one avatar dictionary. It resolves a
 * CotcSdk Promise once, when the last page arrives or on the first failure.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using CotcSdk;
using UnityEngine;

using UniRx;

namespace Fentaza.Facebook
{
    public static class FacebookService
    {

        /// <summary>
        /// Reads the SDK's login state on each access, so it changes as soon as FB.LogOut or a
        /// login completes.
        /// </summary>
        public static bool IsLoggedIn
        {
            get { return FB.IsLoggedIn; }
        }
        public delegate void OnFacebookLoggedInHandler(string userId, string accessToken);
        /// <summary>
        /// Raised on every LoginFacebook outcome; on failure both arguments are null, so handlers
        /// must check userId before using it.
        /// </summary>
        public static event OnFacebookLoggedInHandler OnLoggedInE;

        /// <summary>
        /// Read permissions shared by LoginFacebook and the friend fetch; user_friends is what lets
        /// /me/friends return data.
        /// </summary>
        private static List<string> permissions = new List<string>
        {
            "public_profile",
            "email",
            "user_friends",
        };

        /// <summary>
        /// The callback gets null on any failure, including a cancelled dialog, so callers tell
        /// success from failure by a null check.
        /// </summary>
        public static void LoginFacebook(Action<AccessToken> onLoggedIn)
        {
            // SelectMany starts the login only after InitStream emits, keeping SDK initialization
            // ahead of the login request.
            InitStream().SelectMany(_ => LoginFacebookStream(permissions))
            .Subscribe(accessToken =>
            {
                if (OnLoggedInE != null)
                    OnLoggedInE(accessToken.UserId, accessToken.TokenString);
                if (onLoggedIn != null)
                    onLoggedIn(accessToken);
            }, err =>
            {
                // The error path still raises the event and the callback, with null values, so
                // listeners are never left waiting.
                Debug.LogException(err);
                if (OnLoggedInE != null)
                    OnLoggedInE(null, null);
                if (onLoggedIn != null)
                    onLoggedIn(null);
            });
        }

        public static void Logout()
        {
            FB.LogOut();
        }

        /// <summary>
        /// Emits a single true and completes, either at once when the SDK is already initialized or
        /// later from the FB.Init callback; returning Disposable.Empty means unsubscribing does not
        /// stop a pending Init.
        /// </summary>
        static IObservable<bool> InitStream()
        {
            return Observable.Create<bool>(obs =>
            {
                if (FB.IsInitialized)
                {
                    obs.OnNext(true);
                    obs.OnCompleted();
                }
                else
                {
                    FB.Init(() =>
                    {
                        obs.OnNext(true);
                        obs.OnCompleted();
                    });
                }
                return Disposable.Empty;
            });
        }

        static IObservable<AccessToken> LoginFacebookStream(List<string> permissions)
        {
            return Observable.Create<AccessToken>(obs =>
            {
                // An existing session is reused without showing the login dialog again.
                if (FB.IsLoggedIn)
                {
                    obs.OnNext(AccessToken.CurrentAccessToken);
                    obs.OnCompleted();
                }
                else
                {
                    FB.LogInWithReadPermissions(permissions, (result) =>
                    {
                        // A result with no error while FB.IsLoggedIn is still false is reported as
                        // a cancelled login rather than a success.
                        if (result.Error != null)
                        {
                            Debug.LogError("FB Error: " + result.Error);
                            obs.OnError(new System.Exception("Facebook/" + result.Error));
                        }
                        else if (!FB.IsLoggedIn)
                        {
                            Debug.LogError("Login canceled");
                            obs.OnError(new System.Exception("Login canceled"));
                        }
                        else
                        {
                            obs.OnNext(AccessToken.CurrentAccessToken);
                            obs.OnCompleted();
                        }
                    });
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// avatarUrls is filled in place, keyed by friend id, so the caller passes the dictionary
        /// in and reads it after the promise resolves.
        /// </summary>
        public static Promise<List<SocialNetworkFriend>> FetchFacebookFriendsWithPagination(Dictionary<string, string> avatarUrls)
        {
            var task = new Promise<List<SocialNetworkFriend>>();
            
            InitStream().SelectMany(_ => LoginFacebookStream(permissions))
            .Subscribe(res =>
            {
                // The first request asks for 80x80 pictures, name and id; later pages come from
                // the server's next URL.
                FB.API("/me/friends?fields=picture.width(80).height(80),name,id", HttpMethod.GET, result =>
            {
                    // Starts the page recursion with an empty list that every later page adds to.
                    FetchFacebookFriendsWithPagination(task, result, new List<SocialNetworkFriend>(), avatarUrls);
                });
            }, ex =>
            {
                Debug.LogException(ex);
            });
        
            return task;
        }

        /// <summary>
        /// Handles one Graph page per call and then either resolves the promise or requests the
        /// next URL with the same list, dictionary and promise; with three pages it runs three
        /// times and posts the result once, on the third.
        /// </summary>
        private static void FetchFacebookFriendsWithPagination(Promise<List<SocialNetworkFriend>> task, IGraphResult result, List<SocialNetworkFriend> addDataTo, Dictionary<string, string> avatarUrls)
        {
            if (result.Error != null)
            {
                Common.LogWarning("Error in facebook request: " + result.Error.ToString());
                // An error on any page resolves the promise with SocialNetworkError, and friends
                // gathered from earlier pages are not returned.
                task.PostResult(ErrorCode.SocialNetworkError, "Facebook/ Network #1");
            }
            else
            {
                try
                {
                    Common.Log("FB response: " + result.RawResult);
                    var bundle = Bundle.FromJson(result.RawResult);
                    var data = bundle["data"].AsArray();
                    foreach (var dataBundle in data)
                    {
                        addDataTo.Add(
                            new SocialNetworkFriend(
                                dataBundle["id"],
                                dataBundle["first_name"],
                                dataBundle["last_name"],
                                dataBundle["name"]
                            )
                        );

                        // A friend id seen twice overwrites its earlier avatar URL instead of
                        // throwing.
                        avatarUrls[dataBundle["id"]] = dataBundle["picture"]["data"]["url"];
                    }
                    var nextUrl = (string)bundle["paging"]["next"];
                    // Paging stops on an empty page as well as on a missing next link.
                    if (data.Count == 0 || nextUrl == null)
                    {
                        task.PostResult(addDataTo);
                    }
                    else
                    {
                        FB.API(nextUrl, HttpMethod.GET, res =>
                        {
                            FetchFacebookFriendsWithPagination(task, res, addDataTo, avatarUrls);
                        });
                    }
                }
                catch (Exception err)
                {
                    Common.LogError("Error decoding FB data: " + err.ToString());
                    task.PostResult(ErrorCode.SocialNetworkError, "Decoding facebook data: " + err.Message);
                }
            }
        }

    }
}
