// Part of the 05-Match-Three composition: the in-game boosters the hammer toggles of the in-game window use (bound as
// IInGameBooster): the wand (Hammer, SHOVEL), the sceptre (ShovelStripe) and the urn (ShovelArea). Each has its
// animator's "Smash" clip, whose event OnSmash smashes the tile it was used on, and its sound; the stripe and area ones
// send their explosion (ShovelStripeRadius / ShovelAreaRadius prefabs).
using UnityEngine;
using Zenject;
using static Compose;

public static class MatchThreeBoosters
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Prefabs/MatchThree/ShovelStripeRadius", BuildStripeRadius);
        EngineHost.RegisterPrefab("Prefabs/MatchThree/ShovelAreaRadius", BuildAreaRadius);
    }

    public static void Compose()
    {
        var boosters = new GameObject("InGameBoosters");
        Booster<Hammer>(boosters, "Hammer");
        Booster<ShovelStripe>(boosters, "ShovelStripe").ShovelStripeRadius = Resources.Load<GameObject>("Prefabs/MatchThree/ShovelStripeRadius");
        Booster<ShovelArea>(boosters, "ShovelArea").ExplosionPrefab = Resources.Load<GameObject>("Prefabs/MatchThree/ShovelAreaRadius");
    }

    static T Booster<T>(GameObject parent, string name) where T : Component, IInGameBooster
    {
        var go = Child(parent, name);
        var clip = new AnimationClip { name = "Smash", length = 0.3f };
        clip.events = new[] { new AnimationEvent { functionName = "OnSmash", time = clip.length } };
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
        go.AddComponent<AudioSource>();
        var booster = go.AddComponent<T>();
        Bind(go, "", booster).BindType = ZenjectBinding.BindTypes.AllInterfaces;
        return booster;
    }

    static GameObject BuildStripeRadius()
    {
        var go = Pooled("ShovelStripeRadius");
        go.AddComponent<ShovelStripeRadius>().stripeBombRadiusPrefab = Resources.Load<GameObject>("Prefabs/MatchThree/StripeSweep");
        return go;
    }

    static GameObject BuildAreaRadius()
    {
        var go = Pooled("ShovelAreaRadius");
        go.AddComponent<ShovelAreaRadius>().explosionParticle = Child(go, "Particle");
        return go;
    }

    static GameObject Pooled(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<DynamicPoolObject>();
        return go;
    }
}
