// The window that asks whether to give up the play-on offer when out of moves.
public interface IConfirmPlayOnWindow
{
    void ShowConfirmPlayOnWindow();
}
