/// <summary>Result of comparing the local save with the cloud save (by app version).</summary>
public enum ResultCompare
{
    OLDER,
    SAME,
    NEWER
}
