/*
 * Wraps three server batch calls for a logged-in gamer: claim, claim for a given date, and save.
 * Each promise result is turned into string callbacks. Init must run first with the gamer; until
 * then every call reports "Player Not Logged In" through OnError. On success the batch result is
 * passed on as text, while a null result or an exception goes to OnError.
 */
using UnityEngine;
using System;
using CotcSdk;


public class CotcDailyReward
{
    private Gamer gamer = null;

    /// <summary>
    /// Only Init sets this to true, and nothing here sets it back to false.
    /// </summary>
    public bool Initialized { get; private set; } = false;

    public CotcDailyReward()
    {
        Initialized = false;
    }

    public void Init(Gamer gamer)
    {
        this.gamer = gamer;
        Initialized = true;
    }

    public void ClaimDailyReward(Action<string> OnSuccess = null, Action<string> OnError = null)
    {
        if (!Initialized)
        {
            OnError.SafeInvokeCallback("Player Not Logged In");
            return;
        }

        string methodName = "ClaimDailyReward";

        // Exceptions are logged and reported as "[<exception message>:ClaimDailyReward] - Claim
        // Daily Reward Error".
        gamer.Batches.Run(methodName).Catch(exception =>
        {
            string errorMessage = $"[{exception.Message}:{methodName}] - {"Claim Daily Reward Error"}";

            Debug.LogError(errorMessage);

            OnError.SafeInvokeCallback(errorMessage);
            return;
        }).Done(requestResult => 
        {
            // On Done Success
            if(requestResult != null)
            {
                // The result is passed on as its ToString text, which DailyRewardService then
                // parses as JSON.
                OnSuccess.SafeInvokeCallback(requestResult.ToString());
            }
            else
            {
                OnError.SafeInvokeCallback("RESULT IS NULL");
            }
        });
    }

    public void CustomClaimDailyReward(DateTime claimDate, Action<string> OnSuccess = null, Action<string> OnError = null)
    {
        if (!Initialized)
        {
            OnError.SafeInvokeCallback("Player Not Logged In");
            return;
        }
        string methodName = "CustomClaimDailyReward";
        Bundle param = Bundle.CreateObject();
        // ToLongDateString follows the current culture's long date pattern and drops the time, so
        // the text the server receives depends on the device locale.
        param["claimDate"] = claimDate.ToLongDateString();

        gamer.Batches.Run(methodName, param).Catch(exception =>
        {
            string errorMessage = $"[{exception.Message}:{methodName}] - {"Claim Daily Reward Error"}";

            Debug.LogError(errorMessage);

            OnError.SafeInvokeCallback(errorMessage);
            return;
        }).Done(requestResult => 
        {
            // On Done Success
            if(requestResult != null)
            {
                OnSuccess.SafeInvokeCallback(requestResult.ToString());
            }
            else
            {
                OnError.SafeInvokeCallback("RESULT IS NULL");
            }
        });
    }

    public void SaveDailyRewardData(string jsonContent, Action<string> OnSuccess = null, Action<string> OnError = null)
    {
        if (!Initialized)
        {
            OnError.SafeInvokeCallback("Player Not Logged In");
            return;
        }

        // DailyRewardService checks for empty content too, but this check also protects direct
        // callers and skips the server call.
        if(string.IsNullOrEmpty(jsonContent))
        {
            OnError.SafeInvokeCallback("JSON Content Empty");
            return;
        }

        string methodName = "SaveDailyReward";
        Bundle param = Bundle.CreateObject();
        // The content goes to the server as a single string parameter, not as a nested object.
        param["dailyRewardData"] = jsonContent;

        gamer.Batches.Run(methodName, param).Catch(exception =>
        {
            string errorMessage = $"[{exception.Message}:{methodName}] - {"Claim Daily Reward Error"}";

            Debug.LogError(errorMessage);

            OnError.SafeInvokeCallback(errorMessage);
            return;
        }).Done(requestResult => 
        {
            // On Done Success
            if(requestResult != null)
            {
                OnSuccess.SafeInvokeCallback(requestResult.ToString());
            }
            else
            {
                OnError.SafeInvokeCallback("RESULT IS NULL");
            }
        });
    }
}
