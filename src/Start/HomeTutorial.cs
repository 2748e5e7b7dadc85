// The home's tutorials as the 04-Environment scene holds them: the EnvironmentTutorialManager (the scene's
// tutorial manager in EnvironmentTutorialController.SceneSettings), its EnvironmentTutorialView (scaled, constant and
// world containers for a step's masks and graphics, each with its black mask), the EnvironmentTutorialActions that the
// steps' actions reach, and the masks the steps under Resources/ScriptableObject/Tutorial Data/Environment show: a
// button over the control the step points at that passes the tap on to it; a booster step's mask gives its booster and
// ends its step when the booster is picked; the re-decorate step's second mask, over the bench's Edit button, shows once
// edit mode is open.
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static Compose;

public static class HomeTutorial
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterPrefab("Tutorial/Environment/QuestBookMask", () => Mask("QuestBookMask", "QuestBook", "Open the quest book!"));
        EngineHost.RegisterPrefab("Tutorial/Environment/DecorateMask", () => Mask("DecorateMask", "Decorate", "Change a decoration!"));
        // Each booster mask ties together a loadout toggle name, the booster it gives and the step
        // id its tap ends; change all three together.
        EngineHost.RegisterPrefab("Tutorial/Environment/BoosterMask", () => BoosterMask("BoosterMask", "StripeArea", GiftType.BOOSTER_STRIPE_AREA, "BOOSTER_1A"));
        EngineHost.RegisterPrefab("Tutorial/Environment/RainbowMask", () => BoosterMask("RainbowMask", "Rainbow", GiftType.BOOSTER_RAINBOW, "BOOSTER_2A"));
        EngineHost.RegisterPrefab("Tutorial/Environment/DoubleFlyingMask", () => BoosterMask("DoubleFlyingMask", "DoubleFlying", GiftType.BOOSTER_DOUBLE_FLYING, "BOOSTER_3A"));
        // The same quest id goes to the button finder and the click passer, so both look at one
        // decoration.
        EngineHost.RegisterPrefab("Tutorial/Environment/DecorateEditMask", () => DecorateEditMask("A01-D01-01"));
    }

    // Builds the tutorial objects in the scene; returns the manager for the controller's scene settings.
    internal static TutorialManager Build(GameObject ui)
    {
        // Only its component is needed; the object stays at the scene root and no reference to it
        // is kept here.
        new GameObject("EnvironmentTutorialActions", typeof(EnvironmentTutorialActions));
        var root = Child(ui, "Tutorial", typeof(Canvas));
        var viewObject = Child(root, "EnvironmentTutorialView");
        var view = viewObject.AddComponent<EnvironmentTutorialView>();
        foreach (var layer in new[] { "Scaled", "Constant", "World" })
        {
            var black = Child(viewObject, "BlackMask" + layer);
            black.AddComponent<UnityEngine.UI.Image>();
            // SetField works by name: every string here must match a field of
            // EnvironmentTutorialView exactly as spelled.
            EngineHost.SetField(view, "blackMask" + layer, black);
            EngineHost.SetField(view, "containerTransparentMask" + layer, Child(viewObject, "Mask" + layer).transform);
        }
        EngineHost.SetField(view, "containerAdditionalGraphicsScaled", Child(viewObject, "GraphicsScaled").transform);
        EngineHost.SetField(view, "containerAdditionalGraphicConstant", Child(viewObject, "GraphicsConstant").transform);
        EngineHost.SetField(view, "containerAdditonalGraphicWorld", Child(viewObject, "GraphicsWorld").transform);
        viewObject.SetActive(false);   // shown while a sequence runs
        Bind(root, "", view);
        var manager = new GameObject("EnvironmentTutorialManager").AddComponent<EnvironmentTutorialManager>();
        return manager;
    }

    // A mask over the control named target (a button, or a booster toggle) that passes a tap on to it, with its hint.
    static GameObject Mask(string name, string target, string hint, InteractableType type = InteractableType.BUTTON)
    {
        var button = Button(new GameObject(name), "Hole", "");
        var pass = button.gameObject.AddComponent<PassClickEventOnClick>();
        pass.buttonPasser = button;
        pass.interactableName = target;
        pass.interactableType = type;
        Label(button.transform.parent.gameObject, "Hint", hint);
        // Button puts the Hole under the object passed in, so its parent is the mask root, which
        // also holds the Hint.
        return button.transform.parent.gameObject;
    }

    // A booster tutorial's mask over the loadout toggle of the booster that it gives (one, GiveBoosterOnEnable); its tap
    // picks the booster and ends the step.
    static GameObject BoosterMask(string name, string toggle, GiftType booster, string step)
    {
        var mask = Mask(name, toggle, "Pick a booster before you play!", InteractableType.TOGGLE);
        var gift = mask.AddComponent<GiveBoosterOnEnable>();
        gift.giftType = booster;
        gift.giftMethod = GiftMethod.SET;
        // Transform.Find without a slash searches direct children only, so this relies on Mask
        // placing Hole right under the root. The Hole also carries the Button that
        // TriggerTutorialStepOnClick looks up.
        mask.transform.Find("Hole").gameObject.AddComponent<TriggerTutorialStepOnClick>().step = step;
        return mask;
    }

    // A mask over the Edit button of a quest's decoration (AdjustUIToDecorateEditButton), which passes the tap on to it; its
    // hole shows when that button is found, once edit mode is open.
    static GameObject DecorateEditMask(string questId)
    {
        var root = new GameObject("DecorateEditMask");
        var frame = Child(root, "EditButton", typeof(RectTransform));
        var adjust = frame.AddComponent<AdjustUIToDecorateEditButton>();
        adjust.questId = questId;
        // Created here because ShowOnDecorateEditButtonFound adds its listener to this event in
        // its Awake.
        adjust.eventOnObjectFirstFound = new UnityEngine.Events.UnityEvent();
        var button = Button(frame, "Hole", "");
        var pass = button.gameObject.AddComponent<PassClickEventOnClickDecorateButton>();
        pass.buttonPasser = button;
        pass.questId = questId;
        pass.interactableType = InteractableType.BUTTON;
        Label(button.gameObject, "Hint", "Tap Edit to change it!");
        // The hole stays hidden until the Edit button is first found.
        button.gameObject.SetActive(false);
        // AddComponent on this active object runs Awake at once, before shown is assigned. That
        // works because the listener reads shown only when the event fires. It must come after the
        // AdjustUIToDecorateEditButton and its event exist.
        frame.AddComponent<ShowOnDecorateEditButtonFound>().shown = button.gameObject;
        return root;
    }
}

// The On Click of a tutorial mask's hole that ends its step: the controller's SignalTriggerTutorialStep -> TriggerStep.
public class TriggerTutorialStepOnClick : MonoBehaviour
{
    [Inject] EnvironmentTutorialSignals.SignalTriggerTutorialStep signalTriggerTutorialStep;
    public string step;

    /// <summary>
    /// Needs a Button on the same object, or GetComponent returns null here. The step string is
    /// read at click time.
    /// </summary>
    void Start() => GetComponent<Button>().onClick.AddListener(() => signalTriggerTutorialStep.Fire(step));
}

// The Event On Object First Found of an AdjustUIToDecorateEditButton, as its inspector would list it: shows an object.
public class ShowOnDecorateEditButtonFound : MonoBehaviour
{
    public GameObject shown;

    /// <summary>
    /// Expects an AdjustUIToDecorateEditButton on the same object with its event already created.
    /// shown may be set after Awake.
    /// </summary>
    void Awake() => GetComponent<AdjustUIToDecorateEditButton>().eventOnObjectFirstFound.AddListener(() => shown.SetActive(true));
}
