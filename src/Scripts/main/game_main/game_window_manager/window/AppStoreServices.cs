// Sign-in to the platform's game services (Google Play Games / Game Center). Locally the sign-in always succeeds as a test player.
using System;
using UniRx;
using UnityEngine;

public class AppStoreServices
{
    public bool IsSignedIn { get; private set; }

    public IObservable<bool> SignIn()
    {
        return Observable.Defer(() =>
        {
            IsSignedIn = true;
            Debug.Log("[AppStoreServices] Signed in as the local test player");
            return Observable.Return(true);
        });
    }

    public void SignOut()
    {
        IsSignedIn = false;
    }
}
