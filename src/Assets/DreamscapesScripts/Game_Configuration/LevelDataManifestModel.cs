// One entry of the level manifest in the app config: the id of the level file for that position.
using System;

[Serializable]
public class LevelDataManifestModel
{
    public string levelID;

    public override bool Equals(object obj)
    {
        var other = obj as LevelDataManifestModel;
        return other != null && string.Equals(levelID, other.levelID);
    }

    public override int GetHashCode()
    {
        return levelID != null ? levelID.GetHashCode() : 0;
    }
}
