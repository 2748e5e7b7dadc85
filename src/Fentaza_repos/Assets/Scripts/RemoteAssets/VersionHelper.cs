// Reads an app version text ("1.2.3", "v1.2", "1.2.3-beta") as a System.Version; an unreadable text reads as 0.0.0.
using System;
using System.Text.RegularExpressions;

public static class VersionHelper
{
    public static Version ParseVersion(string version)
    {
        if (string.IsNullOrEmpty(version))
            return new Version(0, 0, 0);

        var match = Regex.Match(version, @"\d+(\.\d+){0,3}");
        Version result;
        if (!match.Success)
            return new Version(0, 0, 0);
        var text = match.Value.Contains(".") ? match.Value : match.Value + ".0";
        return Version.TryParse(text, out result) ? result : new Version(0, 0, 0);
    }
}
