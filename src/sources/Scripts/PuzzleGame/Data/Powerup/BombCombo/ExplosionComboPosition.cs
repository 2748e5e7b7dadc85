// Where a bomb-combo explosion effect appears: on the first tile, the second tile, between them, or at the screen centre.
public enum ExplosionComboPosition
{
    SOURCE_TILE,
    TARGET_TILE,
    CENTER_TILE,
    CENTER_SCREEN
}
