// Result of comparing the local save with the cloud save (by app version).
public enum ResultCompare
{
    OLDER,
    SAME,
    NEWER
}
