// Something at the bottom of a column that takes tiles away (teleporter, clover receiver).
public interface ITileReceiver
{
    GridTile BottomGrid { get; }
    bool ValidPullDiaognal { get; }
}
