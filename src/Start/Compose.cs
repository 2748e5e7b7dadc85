// The building helpers the compositions in src/Start share: child objects, labels, buttons, pictures, windows, Zenject bindings.
using System;
using Fentaza.Dreamscapes.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public static class Compose
{
    // A child object under parent, with the given components (e.g. RectTransform for a UI element).
    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static Text Label(GameObject parent, string name, string text)
    {
        var t = Child(parent, name).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A Text showing a localized term (I2 Localize), in the current language and again whenever it changes.
    public static Text Localized(GameObject parent, string name, string term)
    {
        var text = Label(parent, name, LocalizationManager.GetTranslation(term) ?? term);
        text.gameObject.AddComponent<Localize>().Term = term;
        return text;
    }

    // A button whose caption shows a localized term.
    public static Button LocalizedButton(GameObject parent, string name, string term)
    {
        var button = Button(Child(parent, name));
        Localized(button.gameObject, "Text", term);
        return button;
    }

    public static Image Picture(GameObject parent, string name, string spritePath)
    {
        var image = Child(parent, name).AddComponent<Image>();
        image.sprite = Resources.Load<Sprite>(spritePath);
        return image;
    }

    // A button with its caption as a child "Text".
    public static Button Button(GameObject parent, string name, string label)
    {
        var button = Button(Child(parent, name));
        Label(button.gameObject, "Text", label);
        return button;
    }

    // Makes go a button: its Image and Button.
    public static Button Button(GameObject go)
    {
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    // A window prefab: its own Canvas and raycaster, and the UIWindowBehaviour that UIModel finds it by.
    public static GameObject Window(string name, EnumWindowName windowName)
    {
        var root = new GameObject(name);
        var canvas = root.AddComponent<Canvas>();
        root.AddComponent<GraphicRaycaster>();
        var behaviour = root.AddComponent<UIWindowBehaviour>();
        behaviour.name = windowName;
        behaviour.canvas = canvas;
        return root;
    }

    // A ZenjectBinding on go that binds the components in the scene's container (under id, if any).
    public static ZenjectBinding Bind(GameObject go, string id, params Component[] components)
    {
        var binding = go.AddComponent<ZenjectBinding>();
        binding.Components = components;
        binding.Identifier = id;
        return binding;
    }
}
