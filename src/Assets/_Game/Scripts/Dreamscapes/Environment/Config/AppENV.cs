// The server environment the app runs against.
public enum AppENV
{
    DEVELOPMENT,
    SANDBOX,
    STAGING,
    PRODUCTION
}
