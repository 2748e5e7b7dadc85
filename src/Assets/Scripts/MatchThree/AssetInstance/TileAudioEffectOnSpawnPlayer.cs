// Plays a tile's own sound effect (its TileDecorationAudioEffectPlayer, if it has one) when the tile is spawned on the board.
using System;
using Fentaza.Dreamscapes.MatchThreeSignal;
using Zenject;

public class TileAudioEffectOnSpawnPlayer : IInitializable, IDisposable
{
    [Inject] private TileSpawnedSignal tileSpawnedSignal;

    public void Initialize()
    {
        tileSpawnedSignal.Listen(HandleTileSpawned);
    }

    public void Dispose()
    {
        tileSpawnedSignal.Unlisten(HandleTileSpawned);
    }

    private void HandleTileSpawned(Tile tile)
    {
        if (tile == null)
            return;
        var audioPlayer = tile.GetComponent<TileDecorationAudioEffectPlayer>();
        if (audioPlayer != null)
            audioPlayer.PlayAudio();
    }
}
