// Announcement action that opens a web page.
using System;

[Serializable]
public class RedirectActionData : ActionData
{
    public string url = string.Empty;
}
