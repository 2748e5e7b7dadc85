// The makers' "Choose Level" scene composed in code (reached from the dev setup's "Choose Level" button, which is
// ButtonDebugLevelSelect, through the loading screen): its SceneContext with the ChooseSceneInstaller, the list of the
// shipped levels (one ButtonChooseLevel each, from LevelDataContainer's Data/LevelData) and the CanvasLoadoutBooster
// (level name, pre-game booster toggles, Play, Close) with its PanelNotEnoughBooster (buy a booster with coins).
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using static Compose;

public static class SceneChooseLevel
{
    const string LevelButtonPrefab = "UI/ChooseLevel/ButtonChooseLevel";
    static readonly string[] Boosters = { "StripeArea", "Rainbow", "DoubleFlying" };

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterScene("Choose Level", Build);
        EngineHost.RegisterPrefab(LevelButtonPrefab, BuildLevelButton);
    }

    // The debug button of a dev build (in the dev setup scene): to Choose Level through the loading screen.
    public static void AddDebugButton(GameObject parent)
    {
        var button = Button(parent, "Choose Level", "Choose Level");
        button.onClick.AddListener(button.gameObject.AddComponent<ButtonDebugLevelSelect>().OnClicked);
    }

    static void Build()
    {
        var context = new GameObject("SceneContext").AddComponent<SceneContext>();
        context.Installers = new MonoInstaller[] { context.gameObject.AddComponent<ChooseSceneInstaller>() };
        var canvas = SceneAppDevSetup.Canvas();
        Label(canvas, "Title", "Choose Level");
        var list = Child(canvas, "Levels").AddComponent<ChooseLevelList>();
        list.buttonPrefab = Resources.Load<GameObject>(LevelButtonPrefab);

        var loadoutObject = Child(canvas, "CanvasLoadoutBooster");
        loadoutObject.AddComponent<Canvas>().enabled = false;
        loadoutObject.AddComponent<GraphicRaycaster>();
        var loadout = loadoutObject.AddComponent<CanvasLoadoutBooster>();
        loadout.panelLoadout = Child(loadoutObject, "Panel Loadout");
        loadout.textLevelName = Label(loadout.panelLoadout, "Text Level Name", "");
        loadout.eventOnPlayClick = new UnityEvent();
        Button(loadout.panelLoadout, "Play", "Play").onClick.AddListener(loadout.ClickPlayButton);
        Button(loadout.panelLoadout, "Close", "X").onClick.AddListener(loadout.Close);

        var panelObject = Child(loadoutObject, "Panel Not Enough Booster");
        var panel = panelObject.AddComponent<PanelNotEnoughBooster>();
        panel.boosterImage = Child(panelObject, "Booster Icon").AddComponent<Image>();
        panel.textAmountBooster = Label(panelObject, "Text Amount", "");
        panel.buttonBuy = Button(panelObject, "Button Buy", "Buy");
        panel.textCost = Label(panel.buttonBuy.gameObject, "Text Cost", "");
        panel.buttonBuy.onClick.AddListener(panel.ClickBuyButton);
        Button(panelObject, "Close", "X").onClick.AddListener(panel.Close);
        panel.panelBoosterContainer = loadout.panelLoadout;
        panel.eventOnClose = new UnityEvent();
        panelObject.SetActive(false);
        loadout.panelNotEnoughBooster = panel;

        var boosters = Child(loadout.panelLoadout, "Boosters");
        loadout.boosterData = new List<BoosterData>();
        loadout.toggleBoosters = new ToggleBooster[Boosters.Length];
        for (int i = 0; i < Boosters.Length; i++)
        {
            var go = Child(boosters, Boosters[i]);
            go.AddComponent<Image>();
            go.AddComponent<Toggle>();
            var toggle = go.AddComponent<ToggleBooster>();
            toggle.boosterData = Resources.Load<BoosterData>("ScriptableObject/Booster Data/" + Boosters[i]);
            toggle.boosterIcon = Child(go, "Booster Icon").AddComponent<Image>();
            toggle.textAmount = Label(go, "Text Amount", "");
            toggle.panelNotEnoughBooster = panel;
            loadout.toggleBoosters[i] = toggle;
            loadout.boosterData.Add(toggle.boosterData);
        }
        Bind(loadoutObject, "", loadout);
    }

    // One level of the list: its name, star and lock.
    static GameObject BuildLevelButton()
    {
        var go = new GameObject("ButtonChooseLevel", typeof(RectTransform));
        Button(go);
        var level = go.AddComponent<ButtonChooseLevel>();
        level.imageStar = Child(go, "Image Star").AddComponent<Image>();
        level.textLevel = Label(go, "Text Level", "");
        level.lockIcon = Child(go, "Lock");
        return go;
    }

    // The scene's level list: a ButtonChooseLevel for each level LevelDataContainer finds, named after it; a tap opens the
    // loadout for that level.
    class ChooseLevelList : MonoBehaviour
    {
        [Inject] DiContainer container;
        public GameObject buttonPrefab;

        void Start()
        {
            LevelDataContainer.ReloadLevel();
            foreach (var levelData in LevelDataContainer.levelDatas)
            {
                var button = container.InstantiatePrefab(buttonPrefab, transform);
                button.name = levelData.name;
                var level = button.GetComponent<ButtonChooseLevel>();
                level.SetLevelData(levelData);
                button.GetComponent<Button>().onClick.AddListener(level.ChooseLevel);
            }
        }
    }
}
