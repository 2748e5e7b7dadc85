// Stand-in for SRDebugger / SRF: the debugger's start-up call, its options panel and SRF's GetChildren.
// SRDebug.Init puts the debugger's trigger on a persistent canvas ("SRDebugger/Trigger", a tap as on SRDebugger's corner
// trigger); it opens "SRDebugger/Panel": SROptions.Current's properties (a field with the value, typed in and entered) and
// methods (a button that runs it), one group per [Category], named by [DisplayName]; "SRDebugger/Panel/Close" closes it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SRDebug
{
    public static bool IsInitialized { get; private set; }

    public static void Init()
    {
        if (IsInitialized && SRDebugger.Internal.DebugPanel.Root != null) return;
        IsInitialized = true;
        SRDebugger.Internal.DebugPanel.Create();
    }
}

namespace SRDebugger.Internal
{
    public static class DebugPanel
    {
        public static GameObject Root { get; private set; }
        static GameObject panel;

        internal static void Create()
        {
            Root = new GameObject("SRDebugger", typeof(RectTransform));
            UnityEngine.Object.DontDestroyOnLoad(Root);
            var canvas = Root.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = 10000;
            Root.AddComponent<GraphicRaycaster>();
            Button(Root, "Trigger", Open);
        }

        static void Open()
        {
            if (panel != null) UnityEngine.Object.DestroyImmediate(panel);
            panel = Child(Root, "Panel");
            Button(panel, "Close", () => { UnityEngine.Object.Destroy(panel); panel = null; });
            var options = SROptions.Current;
            var members = typeof(SROptions).GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(m => m is PropertyInfo p ? p.CanRead && p.CanWrite : m is MethodInfo mi && !mi.IsSpecialName && mi.GetParameters().Length == 0 && mi.DeclaringType == typeof(SROptions))
                .Where(m => m.GetCustomAttribute<CategoryAttribute>() != null)
                .OrderBy(m => m.MetadataToken);
            foreach (var member in members)
            {
                string category = member.GetCustomAttribute<CategoryAttribute>().Category;
                var group = panel.transform.Find(category)?.gameObject ?? Child(panel, category);
                string name = member.GetCustomAttribute<SROptions.DisplayNameAttribute>()?.Name ?? member.Name;
                if (member is MethodInfo method)
                    Button(group, name, () => method.Invoke(options, null));
                else
                    Field(group, name, (PropertyInfo)member, options);
            }
        }

        // A property's row: its name and a field with its value; the value entered is set on the options.
        static void Field(GameObject parent, string name, PropertyInfo property, object options)
        {
            var row = Child(parent, name);
            row.AddComponent<Image>();
            var field = row.AddComponent<InputField>();
            var text = Child(row, "Text").AddComponent<Text>();
            EngineHost.SetField(field, "m_TextComponent", text);
            field.text = Convert.ToString(property.GetValue(options), System.Globalization.CultureInfo.InvariantCulture);
            field.onEndEdit.AddListener(value =>
            {
                try
                {
                    var type = property.PropertyType;
                    property.SetValue(options, type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture));
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
                {
                    Debug.LogWarning("SRDebugger: '" + value + "' is not a value for " + name);
                }
                field.text = Convert.ToString(property.GetValue(options), System.Globalization.CultureInfo.InvariantCulture);
            });
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static void Button(GameObject parent, string name, Action onClick)
        {
            var go = Child(parent, name);
            go.AddComponent<Image>();
            go.AddComponent<Button>().onClick.AddListener(() => onClick());
            Child(go, "Text").AddComponent<Text>().text = name;
        }
    }
}

namespace SRF
{
    public static class SRFTransformExtensions
    {
        public static IEnumerable<Transform> GetChildren(this Transform t)
        {
            var children = new Transform[t.childCount];
            for (int i = 0; i < children.Length; i++) children[i] = t.GetChild(i);
            return children;
        }
    }
}

namespace SRF.Service
{
    // Marks a class as the implementation of a debugger service (the game only imports the namespace).
}
