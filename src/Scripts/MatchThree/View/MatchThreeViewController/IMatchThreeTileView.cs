// A visual part of a tile that can be shown or hidden with it.
public interface IMatchThreeTileView
{
    void SetViewEnabled(bool enabled);
}
