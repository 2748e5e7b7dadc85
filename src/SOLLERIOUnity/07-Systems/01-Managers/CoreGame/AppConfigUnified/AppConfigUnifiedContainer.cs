using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using Fentaza.Dreamscapes;
using AdvancedInspector;
using Zenject;

#if UNITY_EDITOR
using UnityEditor;
#endif

[CreateAssetMenu(menuName = "Dreamscapes/App Config", fileName = "AppConfigContainer", order = 0)]
public class AppConfigUnifiedContainer : ScriptableObject, IDataChanged
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    GenericEventHandler dty;

    private TextAsset appConfigJSON;
    [Inspect]
    public TextAsset AppConfigJSON
    {
        get { return appConfigJSON; }
        set
        {
            appConfigJSON = value;
            if (appConfigJSON != null)
            {
                try
                {
                    AppConfigUnified appConfigJSONData = AppConfigParser.ParseJson(value.text);
                    appConfig = appConfigJSONData;
                }
                catch (Exception)
                {
                    Debug.LogError("[SOLLERIO:Config] App Config JSON Not Compatible");
                }
            }

            RefreshData();
        }
    }

    public AppConfigUnified appConfig;

    [TextField(TextFieldType.Folder)]
    public string levelFolderPath;

    #region API

    public event GenericEventHandler OnDataChanged
    {
        add
        {
            var handler = dty;
            GenericEventHandler oldHandler;
            do
            {
                oldHandler = handler;
                var newHandler = (GenericEventHandler)Delegate.Combine(oldHandler, value);
                handler = System.Threading.Interlocked.CompareExchange(ref dty, newHandler, oldHandler);
            }
            while (handler != oldHandler);
        }

        remove
        {
            var handler = dty;
            GenericEventHandler oldHandler;
            do
            {
                oldHandler = handler;
                var newHandler = (GenericEventHandler)Delegate.Remove(oldHandler, value);
                handler = System.Threading.Interlocked.CompareExchange(ref dty, newHandler, oldHandler);
            }
            while (handler != oldHandler);
        }
    }

    public void DataChanged()
    {
    }
    #endregion

    void RefreshData()
    {
        if (dty != null)
        {
            dty();
        }
    }

    [Inspect(11)]
    public void SaveToDefaultConfig()
    {
        AppConfigEditor.SaveDefaultConfig(this);
    }

    [Inspect(12)]
    public void ExportAsJSONManifest()
    {
        AppConfigEditor.ExportConfig(this);
    }

    [Inspect(13)]
    public void SaveAndExportManifest()
    {
        AppConfigEditor.SaveDefaultConfig(this);
        AppConfigEditor.ExportConfig(this);
    }

    [Inspect(14)]
    public void CheckLevelInHashedLevelFolder()
    {
        AppConfigEditor.CheckLevelInHashedLevelFolder(this);
    }
}
