/*
 * Logs the lifecycle of the config patch stream in debug builds. Zenject calls Initialize, which
 * subscribes one handler to each of the five injected signals, and calls Dispose, which removes
 * those same handlers. The two lists must stay matched, or a handler would outlive this object.
 */
using System;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

public class PatchSystemDebugger : IInitializable, IDisposable
{
    [Inject] private InitialLoadSignal.PatchSystemSignal.ConfigStream_Start_Signal configStream_Start_Signal;
    [Inject] private InitialLoadSignal.PatchSystemSignal.ConfigStream_Success_Signal configStream_Success_Signal;
    [Inject] private InitialLoadSignal.PatchSystemSignal.ConfigStream_Error_Signal configStream_Error_Signal;
    [Inject] private InitialLoadSignal.PatchSystemSignal.ConfigStream_End_Signal configStream_End_Signal;
    
    [Inject] private InitialLoadSignal.PatchSystemSignal.ConfigStream_Progress_Signal configStream_Progress_Signal;
    
    public void Initialize()
    {
        configStream_Start_Signal.Listen(OnConfigStart);
        configStream_Success_Signal.Listen(OnConfigSuccess);
        configStream_Error_Signal.Listen(OnConfigError);
        configStream_End_Signal.Listen(OnConfigEnd);
        configStream_Progress_Signal.Listen(OnConfigProgress);
    }

    /// <summary>
    /// Unlisten is given the same method groups that were passed to Listen, so each registered
    /// handler is removed.
    /// </summary>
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
        // Release builds skip logging, and the signal is still consumed.
        if(Debug.isDebugBuild)
        {
            Debug.Log("[Patch Config Setup] @START ");
        }
    }

    private void OnConfigSuccess()
    {
        if(Debug.isDebugBuild)
        {
            Debug.Log("[Patch Config Setup] @Success");
        }
    }

    /// <summary>
    /// Only the error's Message is logged. LogErrorFormat makes it show as an error in the console.
    /// </summary>
    private void OnConfigError(InitialLoadError ex)
    {
        if(Debug.isDebugBuild)
        {
            Debug.LogErrorFormat("[Patch Config Setup] @Error\n{0}", ex.Message);
        }
    }

    private void OnConfigEnd()
    {
        if(Debug.isDebugBuild)
        {
            Debug.Log("[Patch Config Setup] @END");
        }
    }

    /// <summary>
    /// Progress is subscribed to so that the signal set stays complete, but it produces no output.
    /// </summary>
    private void OnConfigProgress(ProgressNotifier progress)
    {
    }
}
