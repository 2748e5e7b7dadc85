/*
 * Triggers a server-side data migration after a logout is followed by a new login. When CotC
 * reports a login, the id of the gamer who was held before is saved to the bookkeeping, and then
 * the new gamer is stored. Initialize must run before MigrateUserData, because the migration
 * object is created there.
 */
using CotcSdk;
using System;
using Fentaza.Auth;
using Fentaza.Auth.Cotc;
using Zenject;

public class CloudDataMigrationService  : IInitializable, IDisposable
{
    [Inject]
    BookKeepingCloudDataMigration bookKeepingCloudDataMigration;

    CotcCloudDataMigration cotcCloudDataMigration;

    bool isLogout;
    public bool IsInitialized => cotcCloudDataMigration != null && cotcCloudDataMigration.Initialized;

    public void Initialize()
    {
        cotcCloudDataMigration = new CotcCloudDataMigration();
        TTAuth.OnLoginE += TTAuth_OnLoginE;
        TTAuth.OnLogoutE += TTAuth_OnLoggedOut;
        CotcService.OnLoggedIn += CotcService_OnLoggedIn;
    }

    public void Dispose()
    {
        CotcService.OnLoggedIn -= CotcService_OnLoggedIn;
        TTAuth.OnLoginE -= TTAuth_OnLoginE;
        TTAuth.OnLogoutE -= TTAuth_OnLoggedOut;
    }

    private void CotcService_OnLoggedIn(Gamer gamer, bool isResumeSession)
    {
        // Reads the old gamer before Init replaces it, so lastLoggedInUserId holds the previous
        // account and not the one that just logged in.
        if(cotcCloudDataMigration.gamer != null)
        {
            bookKeepingCloudDataMigration.lastLoggedInUserId = cotcCloudDataMigration.gamer.GamerId;
        }
        cotcCloudDataMigration.Init(gamer);
    }

    private void TTAuth_OnLoginE()
    {
        // Migration runs only on the first login after a logout; a login with no prior logout does
        // nothing.
        if (isLogout)
        {
            MigrateUserData();
            isLogout = false;
        }
    }

    private void TTAuth_OnLoggedOut()
    {
        isLogout = true;
    }

    public void MigrateUserData(Action<string> onSuccess = null, Action<string> onError = null)
    {
        cotcCloudDataMigration.MigrateUserData(bookKeepingCloudDataMigration.lastLoggedInUserId, onSuccess, onError);
    }
}
