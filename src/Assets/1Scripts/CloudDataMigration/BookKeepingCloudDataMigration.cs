/// <summary>
/// Stores a previous CotC gamer id; IsUserLoggedIn is true when that id is non-empty.
/// </summary>
public class BookKeepingCloudDataMigration{
    public string lastLoggedInUserId;
    public bool IsUserLoggedIn => !string.IsNullOrEmpty(lastLoggedInUserId);
}
