/// <summary>
/// Plain holder for current level progress and its maximum, set directly or through the
/// constructor.
/// </summary>
public class ProgressViewData
{
    public int levelProgress;
    public int maxProgress;

    public ProgressViewData()
    {
    }

    public ProgressViewData(int levelProgress, int maxProgress)
    {
        this.levelProgress = levelProgress;
        this.maxProgress = maxProgress;
    }
}
