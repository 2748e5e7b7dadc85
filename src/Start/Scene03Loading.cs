// The "03-Loading" scene composed in code (loaded additively by SceneLoaderWrapper): its SceneContext with the
// LoadingSceneInstaller, the loading overlay (LoadingViewController, its animator and tips slot), the AsyncSceneLoader
// that loads the target scene, and the tip prefabs "Loading/Tips/Tip N" (one per line of Resources "Loading/Tips").
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public static class Scene03Loading
{
    const string TipsPath = "Loading/Tips";

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        EngineHost.RegisterScene("03-Loading", Build);
        var tips = Resources.Load<TextAsset>(TipsPath);
        if (tips == null) return;
        int n = 0;
        foreach (var line in tips.text.Split('\n'))
        {
            var text = line.Trim();
            if (text.Length == 0) continue;
            var name = "Tip " + (++n);
            EngineHost.RegisterPrefab(TipsPath + "/" + name, () => BuildTip(name, text));
        }
    }

    static void Build()
    {
        var overlay = new GameObject("Loading Canvas", typeof(RectTransform));
        overlay.AddComponent<Canvas>().sortingOrder = 100;
        var animator = overlay.AddComponent<Animator>();
        var black = Child(overlay, "Black Background");
        black.AddComponent<Image>().color = Color.black;
        Child(overlay, "Loading Label").AddComponent<Text>().text = "Loading...";
        var tipsSlot = Child(overlay, "Tips Slot");
        var view = overlay.AddComponent<LoadingViewController>();
        view.animator = animator;
        view.tipsSlot = tipsSlot.transform;
        EngineHost.SetField(view, "canvas", overlay);
        EngineHost.SetField(view, "blackBackground", black);

        var contextObject = new GameObject("SceneContext");
        var context = contextObject.AddComponent<SceneContext>();
        var installer = contextObject.AddComponent<LoadingSceneInstaller>();
        installer.tipsSettings = new TipsSystem.Settings { TipsPath = TipsPath };
        installer.loadingViewController = view;
        context.Installers = new MonoInstaller[] { installer };

        new GameObject("AsyncSceneLoader").AddComponent<AsyncSceneLoader>();
    }

    // A tip prefab: BasicTips with its picture and the tip's text.
    static GameObject BuildTip(string name, string text)
    {
        var tip = new GameObject(name, typeof(RectTransform));
        var image = tip.AddComponent<Image>();
        image.sprite = Resources.Load<Sprite>(TipsPath + "/" + name);
        tip.AddComponent<BasicTips>().tipsImage = image;
        Child(tip, "Tip Text").AddComponent<Text>().text = text;
        return tip;
    }

    static GameObject Child(GameObject parent, string name) => Compose.Child(parent, name, typeof(RectTransform));
}
