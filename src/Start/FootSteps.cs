// The home's footsteps: the "Audio Environment FootStep Map" prefab that EnvironmentAudioInitializer puts in
// 04-Environment (the ground the player walks on: a trigger area with its step sound, GroundStepAudioPlayer) and the
// player's feet (FootStepAudioTrigger: a trigger that moves with the player, on while it walks).
using UnityEngine;

public static class FootSteps
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register() => EngineHost.RegisterPrefab("Audio Environment FootStep Map", BuildMap);

    static GameObject BuildMap()
    {
        var map = new GameObject("Audio Environment FootStep Map");
        var ground = Compose.Child(map, "Ground");
        var area = ground.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        // One 200 by 200 unit trigger, centred on the map, stands for all the ground.
        area.size = new Vector2(200f, 200f);
        ground.AddComponent<GroundStepAudioPlayer>().groundStepSound = "Footstep";
        return map;
    }

    internal static void Feet(GameObject player)
    {
        var feet = Compose.Child(player, "FootStep");
        // Unity reports 2D trigger contacts only when one of the pair has a Rigidbody2D. The
        // ground has none, so the feet carry a kinematic one that follows the player without being
        // pushed by physics.
        feet.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var trigger = feet.AddComponent<BoxCollider2D>();
        trigger.isTrigger = true;
        trigger.size = new Vector2(0.3f, 0.3f);
        feet.AddComponent<FootStepAudioTrigger>();
    }
}
