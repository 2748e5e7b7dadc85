// Part of the 05-Match-Three composition: the winnings' effects. The bonus-coin collector (BonusCoinCollectSpawner with
// its coin pool and BonusCoinTextUpdater: a bomb that pays coins in the sugar rush sends a coin to the in-game coin
// counter), the bomb-combo effects (Bomb Combo Data), the combo texts shown after a turn of chained matches, and the
// reshuffle overlay (CanvasReshuffle) shown while a board without moves is shuffled.
using UnityEngine;
using static Compose;

public static class MatchThreeEffects
{
    const string BonusCoinPrefab = "Prefabs/MatchThree/BonusCoinCollect";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab(BonusCoinPrefab, BuildBonusCoin);
        EngineHost.RegisterPrefab("Prefabs/MatchThree/ComboEffect", () => Effect("ComboEffect"));
        foreach (var text in ComboTexts)
            EngineHost.RegisterPrefab("Prefabs/MatchThree/Combo " + text, () => ComboText(text));
    }

    // The combo texts by the number of matches and bombs in one turn.
    static readonly string[] ComboTexts = { "Great", "Amazing", "Fantastic" };

    public static void Compose(MatchThreeAssetsInstaller assets, SpecialInstaller special)
    {
        assets.bombComboDataCollection = Resources.Load<MatchThreeBombComboDataCollection>("ScriptableObject/Bomb Combo Data");
        for (int i = 0; i < ComboTexts.Length; i++)
            special.specialAsset.matchThreeComboTextEffectDataList.Add(new MatchThreeComboTextEffectData
            {
                comboNeeded = 3 + 2 * i,
                comboTextEffectPrefab = Resources.Load<GameObject>("Prefabs/MatchThree/Combo " + ComboTexts[i]),
            });

        var collector = new GameObject("BonusCoinCollector");
        collector.AddComponent<DynamicPoolManager>();
        var spawner = collector.AddComponent<BonusCoinCollectSpawner>();
        spawner.bonusCollectCoinPrefab = Resources.Load<GameObject>(BonusCoinPrefab);
        spawner.collectPoint = Child(collector, "CollectPoint").transform;
        spawner.collectPoint.position = new Vector3(2f, 5f, 0f);   // by the in-game coin counter
        collector.AddComponent<BonusCoinTextUpdater>();

        var reshuffle = new GameObject("CanvasReshuffle");
        reshuffle.AddComponent<Canvas>();
        reshuffle.AddComponent<Animator>();
        var canvasReshuffle = reshuffle.AddComponent<CanvasReshuffle>();
        canvasReshuffle.particleReshuffleBegin = Child(reshuffle, "Shuffling");
        Label(canvasReshuffle.particleReshuffleBegin, "Text", "No more moves! Shuffling...");
        canvasReshuffle.particleReshuffleBegin.SetActive(false);
        canvasReshuffle.particleReshuffleFinish = Child(reshuffle, "Shuffled");
        canvasReshuffle.particleReshuffleFinish.SetActive(false);
        Bind(reshuffle, "", canvasReshuffle);
    }

    static GameObject BuildBonusCoin()
    {
        var go = new GameObject("BonusCoin");
        go.AddComponent<DynamicPoolObject>();
        go.AddComponent<Animator>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BonusCoinCollectParticle>();
        return go;
    }

    // A pooled effect that removes itself after a moment.
    static GameObject Effect(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<DynamicPoolObject>();
        go.AddComponent<ExplosionEffect>();
        return go;
    }

    static GameObject ComboText(string text)
    {
        var go = new GameObject("Combo " + text);
        go.AddComponent<DynamicPoolObject>();
        Label(go, "Text", text + "!");
        return go;
    }
}
