// Logs the cloud-save step of the initial load (start, success, error, end) in debug builds.
using Zenject;
using System;

using UnityEngine;

/// <summary>
/// Listens to the five cloud-save signals of the initial load from Initialize to Dispose. Dispose
/// removes the same handlers, so none stay on signals that outlive this object.
/// </summary>
public class CloudSaveSystemDebugger : IInitializable, IDisposable
{
    /// <summary>
    /// Zenject injects these fields before Initialize runs and replaces the null initializers.
    /// </summary>
    [Inject]
    private InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_Start_Signal             configStream_Start_Signal = null;
    [Inject]
    private InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_Success_Signal           configStream_Success_Signal = null;
    [Inject]
    private InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_Error_Signal             configStream_Error_Signal = null;
    [Inject]
    private InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_End_Signal               configStream_End_Signal = null;

    [Inject]
    private InitialLoadSignal.CloudSaveSystemSignal.ConfigStream_Progress_Signal             configStream_Progress_Signal = null;

    public void Initialize()
    {
        configStream_Start_Signal.Listen(OnConfigStart);
        configStream_Success_Signal.Listen(OnConfigSuccess);
        configStream_Error_Signal.Listen(OnConfigError);
        configStream_End_Signal.Listen(OnConfigEnd);
        configStream_Progress_Signal.Listen(OnConfigProgress);
    }

    public void Dispose()
    {
        configStream_Start_Signal.Unlisten(OnConfigStart);
        configStream_Success_Signal.Unlisten(OnConfigSuccess);
        configStream_Error_Signal.Unlisten(OnConfigError);
        configStream_End_Signal.Unlisten(OnConfigEnd);
        configStream_Progress_Signal.Unlisten(OnConfigProgress);
    }

    private void OnConfigStart()
    {
        // The check runs at call time, so the handlers stay subscribed in release builds and
        // simply log nothing.
        if (Debug.isDebugBuild)
        {
            Debug.Log("[CloudSave Setup] @START ");
        }
    }

    private void OnConfigSuccess()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[CloudSave Setup] @Success");
        }
    }

    private void OnConfigError(InitialLoadError ex)
    {
        if (Debug.isDebugBuild)
        {
            // Only the error's Message is logged, without a stack trace.
            Debug.LogErrorFormat("[CloudSave Setup] @Error\n{0}", ex.Message);
        }
    }

    private void OnConfigEnd()
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[CloudSave Setup] @END");
        }
    }

    private void OnConfigProgress(ProgressNotifier progress)
    {

    }
}
