// A window shown when the level is lost.
public interface ILoseWindow
{
    void ShowLoseWindow();
}
