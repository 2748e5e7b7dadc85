// The tests share one process: each start of the game here begins as a new process would, with the statics of the game
// and of UniRx that outlive EngineHost.Start (the loading flow's, the tip cache, the "application is quitting" flags)
// set back to their first values.
using System.Reflection;
using UnityEngine;

public static class GameProcess
{
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Start(string dataDir)
    {
        foreach (var name in new[] { "targetLoadingSceneName", "previousSceneName", "toLoadSceneName" })
            typeof(SceneLoaderWrapper).GetField(name, Statics).SetValue(null, string.Empty);
        SceneLoaderWrapper.isLoading = false;
        typeof(TipsSystem).GetField("tipsObjects", Statics).SetValue(null, null);
        typeof(UniRx.MainThreadDispatcher).GetField("isQuitting", Statics).SetValue(null, false);
        foreach (var type in typeof(SceneLoaderWrapper).Assembly.GetTypes())
            for (var b = type.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && !b.ContainsGenericParameters && b.GetGenericTypeDefinition() == typeof(Fentaza.Singleton<>))
                    b.GetField("applicationIsQuitting", Statics).SetValue(null, false);
        EngineHost.Start(dataDir);
    }
}
