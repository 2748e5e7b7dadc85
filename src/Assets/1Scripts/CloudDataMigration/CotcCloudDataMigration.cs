/*
 * Wraps a CotC gamer and asks the server, through the batch named MigrateUserData, to migrate data
 * from another user id. Init must be called first. Results and errors are reported through the
 * optional callbacks as strings.
 */
using CotcSdk;
using System;
using UnityEngine;

public class CotcCloudDataMigration
{
    public CotcCloudDataMigration()
    {
        Initialized = false;
    }
    public Gamer gamer { get; private set; }
    public bool Initialized { get; private set; }

    public void Init(Gamer gamer)
    {
        this.gamer = gamer;
        Initialized = true;
    }

    public void MigrateUserData(string sourceUserId, System.Action<string> OnSuccess = null, System.Action<string> OnError = null)
    {
        // Initialized stays false until Init runs, so before any login this reports an error and
        // sends no request.
        if (!Initialized)
        {
            OnError.SafeInvokeCallback("Player Not Logged In");
            return;
        }

        if (string.IsNullOrEmpty(sourceUserId))
        {
            OnError.SafeInvokeCallback("Source User Id Empty");
            return;
        }

        var methodName = "MigrateUserData";
        var data = Bundle.CreateObject();
        // The server batch receives the old id under the key sourceUserId.
        data["sourceUserId"] = sourceUserId;

        gamer.Batches.Run(methodName, data)
        .Catch(exception =>
        {
            // Example: exception message "Boom" produces "[Boom:MigrateUserData] -  Error", with
            // two spaces because the format already adds one.
            string messageResult = string.Format("[{0}:{1}] - {2}", exception.Message, methodName, " Error");

            Debug.LogError(messageResult);
            OnError.SafeInvokeCallback(messageResult);
        })
        .Done(requestResult =>
        {
            // A null result is reported as an error, not as a success.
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
