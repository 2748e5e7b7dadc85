// The home's areas as their prefabs would hold them (Environment/Areas/Area N: nodes for the path graph, the player's spawn
// point, the camera's focus point, the quest decorations and where each NPC stands), the decoration variants the
// DecorationModels point at, the NPC prefab, and the area-restored, day-complete and new-day windows.
using System.Collections.Generic;
using Assets.UltimateIsometricToolkit.Scripts.Core;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Environment;
using Fentaza.Dreamscapes.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Compose;

public static class Areas
{
    /// <summary>
    /// Runs before the first scene loads, so the builders are registered before any scene code asks
    /// for these paths.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Environment/Areas/Area 1", () => BuildArea("Area 1", Vector3.zero,
            new[] { new Vector3(-2f, 0f), new Vector3(2f, 0f), new Vector3(0f, 1.5f), new Vector3(0f, -1.5f) },
            ("Bench", new Vector3(-1.5f, 1f), "Bench", "A01-D01-01"), ("Fountain", new Vector3(1.5f, 1f), "Fountain", "A01-D01-03")));
        EngineHost.RegisterPrefab("Environment/Areas/Area 2", () => BuildArea("Area 2", new Vector3(8f, 0f),
            new[] { new Vector3(-1.5f, 0f), new Vector3(1.5f, 0f), new Vector3(0f, 1.5f) },
            ("Flowers", new Vector3(0f, -1f), "Flowers", "A02-D02-01")));
        // foreach gives each iteration its own variable, so each lambda keeps its own name.
        foreach (var name in new[] { "Bench-1", "Bench-2", "Bench-3", "Fountain-1", "Flowers-1", "Flowers-2" })
            EngineHost.RegisterPrefab("Environment/Decorations/" + name, () => Decoration(name));
        EngineHost.RegisterPrefab("Environment/Npcs/Amelia", BuildNpc);
        EngineHost.RegisterPrefab("UI/Environment/AreaRestored", BuildAreaRestored);
        EngineHost.RegisterPrefab("UI/Environment/DayComplete", BuildDayComplete);
        EngineHost.RegisterPrefab("UI/Environment/NewDay", BuildNewDay);
    }

    // An area: nodes, spawn point and camera point (found by name in Area.Awake); its decorations, each with the quest
    // whose group it shows and a blank sprite until that quest is done; Amelia's place when a quest asks for her.
    static GameObject BuildArea(string name, Vector3 at, Vector3[] nodes, params (string name, Vector3 at, string group, string questId)[] decorations)
    {
        var root = new GameObject(name);
        root.transform.position = at;
        // Amelia starts one unit right of and one below the area's origin: in Area 2 that is (9,
        // -1).
        var npcs = new List<NpcsQuestManager.NpcData> { new NpcsQuestManager.NpcData { Id = GameConstants.NpcId.Amelia, InitPosition = at + new Vector3(1f, -1f), Direction = Direction.South } };
        // The string must match Area's field name.
        EngineHost.SetField(root.AddComponent<Area>(), "npcDatas", npcs);
        var nodesContainer = Child(root, "NodesContainer");
        for (int i = 0; i < nodes.Length; i++) Child(nodesContainer, "Node" + i).transform.localPosition = nodes[i];
        // The spawn point takes the area's origin converted to isometric space.
        Child(root, "SpawnPoint").AddComponent<IsoTransform>().Position = Assets.UltimateIsometricToolkit.Scripts.Utils.Isometric.UnityToIsoSpace(at);
        Child(root, "CameraPoint");
        foreach (var d in decorations)
        {
            var go = Child(root, d.name);
            go.transform.localPosition = d.at;
            var decoration = go.AddComponent<DecorationObject>();
            var state = new DecorationObject.QuestState(d.group, d.questId, 0);
            // Loaded by quest id; Resources.Load gives null when no asset has that path.
            EngineHost.SetField(state, "QuestModel", Resources.Load<QuestModel>("Environment/Quests/" + d.questId));
            decoration.SetQuestStates(new List<DecorationObject.QuestState> { state });
            var sprite = Child(go, "Sprite");
            sprite.AddComponent<SpriteRenderer>();
            sprite.AddComponent<BoxCollider2D>();   // a tap on it reaches the InteractableController
        }
        return root;
    }

    // A decoration variant as its DecorationModel's prefab: the sprite that the DecorationObject takes on.
    static GameObject Decoration(string name)
    {
        var root = new GameObject(name);
        // The path mirrors the registered prefab name, so each variant needs a sprite of the same
        // name.
        Child(root, "Sprite").AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Environment/Decorations/" + name);
        return root;
    }

    static GameObject BuildNpc()
    {
        var root = new GameObject("Amelia", typeof(IsoTransform));
        EngineHost.SetField(root.AddComponent<Npc>(), "id", GameConstants.NpcId.Amelia);
        Child(root, "Skeleton", typeof(SkeletonAnimation), typeof(CharacterAnimatorEightDirection));
        return root;
    }

    static GameObject BuildAreaRestored() =>
        Notice("AreaRestored", EnumWindowName.AreaRestored, "Area restored!", EnumButtonBehavior.PopState, EnumState.None).AddComponent<AreaRestoredView>().gameObject;

    // Day complete: the day's rewards go on to the new day.
    static GameObject BuildDayComplete() =>
        Notice("DayComplete", EnumWindowName.DayComplete, null, EnumButtonBehavior.GoToState, EnumState.MainMenu_NewDay);

    /// <summary>
    /// DayComplete leads to state MainMenu_NewDay, whose window this is; Continue here goes on to
    /// MainMenu.
    /// </summary>
    static GameObject BuildNewDay() =>
        Notice("NewDay", EnumWindowName.MainMenu_NewDay, "A new day begins!", EnumButtonBehavior.GoToState, EnumState.MainMenu).AddComponent<NewDayWindowView>().gameObject;

    // A window with a title (a localized term when title is null) and Continue, which changes the UI state.
    static GameObject Notice(string name, EnumWindowName windowName, string title, EnumButtonBehavior behavior, EnumState target)
    {
        var root = Window(name, windowName);
        var window = Child(root, "Window");
        // Only DayComplete passes a null title, so it alone uses the localized term.
        if (title != null) Label(window, "Title", title);
        else Localized(window, "Title", "UI-new/window/title/day_complete");
        StateButton(window, "Continue", behavior, target);
        return root;
    }

    /// <summary>
    /// Shared with Decorate; the name also serves as the button's label.
    /// </summary>
    internal static Button StateButton(GameObject parent, string name, EnumButtonBehavior behavior, EnumState target)
    {
        var button = Button(parent, name, name);
        var behaviour = button.gameObject.AddComponent<UIButtonBehaviour>();
        behaviour.button = button;
        behaviour.stateTransitionBehavior = behavior;
        behaviour.targetState = target;
        return button;
    }
}
