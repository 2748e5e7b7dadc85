// Stand-in for the UniClipboard plugin: the clipboard text is kept in memory.
public static class UniClipboard
{
    private static string text = string.Empty;

    public static void SetText(string value)
    {
        text = value ?? string.Empty;
    }
}
