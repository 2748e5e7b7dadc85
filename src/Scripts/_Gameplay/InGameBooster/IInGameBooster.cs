// A booster used during a match-three level (hammer, shovel...): it smashes the tile it is used on.
public interface IInGameBooster
{
    BoosterType Type { get; }
    Tile SmashedTile { get; }
    System.Action<bool> OnAnimationSmash { get; set; }
    void Use(Tile tile);
}
