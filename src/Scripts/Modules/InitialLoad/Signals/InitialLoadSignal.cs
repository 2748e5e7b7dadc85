/*
 * Defines Zenject signal types for the initial load. There is one nested group for each subsystem
 * (player data, login check, patch, cloud save, announcement) and a top-level set for the load as
 * a whole. Every group follows the same five-step lifecycle: Start, then Progress carrying a
 * ProgressNotifier, then Success or Error, where Error carries an InitialLoadError, and finally
 * End. Zenject requires each signal type to be declared in a container before it is fired or
 * subscribed to.
 */
using UnityEngine;

public class InitialLoadSignal
{
    /// <summary>
    /// The nested classes in every group share the ConfigStream_ names, so code has to qualify them
    /// through their group, for example
    /// InitialLoadSignal.PatchSystemSignal.ConfigStream_Start_Signal.
    /// </summary>
    public class LoadPlayerDataSignal
    {
        /// <summary>
        /// Signal&lt;T&gt; takes the deriving class itself as its first type argument. Any further
        /// type argument is the payload that is passed when the signal fires.
        /// </summary>
        public class ConfigStream_Start_Signal : Zenject.Signal<ConfigStream_Start_Signal> { }
        /// <summary>
        /// The ProgressNotifier payload carries progress reports for this stage.
        /// </summary>
        public class ConfigStream_Progress_Signal : Zenject.Signal<ConfigStream_Progress_Signal, ProgressNotifier> { }
        public class ConfigStream_Success_Signal : Zenject.Signal<ConfigStream_Success_Signal> { }
        /// <summary>
        /// The InitialLoadError payload lets listeners read its message, its error code and its
        /// buttons.
        /// </summary>
        public class ConfigStream_Error_Signal : Zenject.Signal<ConfigStream_Error_Signal, InitialLoadError> { }
        public class ConfigStream_End_Signal : Zenject.Signal<ConfigStream_End_Signal> { }
    }

    /// <summary>
    /// These are the signals for the login check, declared together with CheckLoginSystem.
    /// </summary>
    public class CheckLoginSystemSignal
    {
        public class ConfigStream_Start_Signal : Zenject.Signal<ConfigStream_Start_Signal> { }
        public class ConfigStream_Progress_Signal : Zenject.Signal<ConfigStream_Progress_Signal, ProgressNotifier> { }
        public class ConfigStream_Success_Signal : Zenject.Signal<ConfigStream_Success_Signal> { }
        public class ConfigStream_Error_Signal : Zenject.Signal<ConfigStream_Error_Signal, InitialLoadError> { }
        public class ConfigStream_End_Signal : Zenject.Signal<ConfigStream_End_Signal> { }
    }
    /// <summary>
    /// These are the signals for config patching.
    /// </summary>
    public class PatchSystemSignal
    {
        public class ConfigStream_Start_Signal : Zenject.Signal<ConfigStream_Start_Signal> { }
        public class ConfigStream_Progress_Signal : Zenject.Signal<ConfigStream_Progress_Signal, ProgressNotifier> { }
        public class ConfigStream_Success_Signal : Zenject.Signal<ConfigStream_Success_Signal> { }
        public class ConfigStream_Error_Signal : Zenject.Signal<ConfigStream_Error_Signal, InitialLoadError> { }
        public class ConfigStream_End_Signal : Zenject.Signal<ConfigStream_End_Signal> { }
    }
    /// <summary>
    /// These are the signals for cloud-save loading.
    /// </summary>
    public class CloudSaveSystemSignal
    {
        public class ConfigStream_Start_Signal : Zenject.Signal<ConfigStream_Start_Signal> { }
        public class ConfigStream_Progress_Signal : Zenject.Signal<ConfigStream_Progress_Signal, ProgressNotifier> { }
        public class ConfigStream_Success_Signal : Zenject.Signal<ConfigStream_Success_Signal> { }
        public class ConfigStream_Error_Signal : Zenject.Signal<ConfigStream_Error_Signal, InitialLoadError> { }
        public class ConfigStream_End_Signal : Zenject.Signal<ConfigStream_End_Signal> { }
    }
    /// <summary>
    /// These are the signals for announcement loading.
    /// </summary>
    public class AnnouncementSystemSignal
    {
        public class ConfigStream_Start_Signal : Zenject.Signal<ConfigStream_Start_Signal> { }
        public class ConfigStream_Progress_Signal : Zenject.Signal<ConfigStream_Progress_Signal, ProgressNotifier> { }
        public class ConfigStream_Success_Signal : Zenject.Signal<ConfigStream_Success_Signal> { }
        public class ConfigStream_Error_Signal : Zenject.Signal<ConfigStream_Error_Signal, InitialLoadError> { }
        public class ConfigStream_End_Signal : Zenject.Signal<ConfigStream_End_Signal> { }
    }
    /// <summary>
    /// This top-level set mirrors the group lifecycle but covers the whole initial load.
    /// </summary>
    public class Start_Signal : Zenject.Signal<Start_Signal> { }
    public class Progress_Signal : Zenject.Signal<Progress_Signal, ProgressNotifier> { }
    public class Success_Signal : Zenject.Signal<Success_Signal> { }
    /// <summary>
    /// Error_Signal carries an InitialLoadError, in the same way as the per-group error signals.
    /// </summary>
    public class Error_Signal : Zenject.Signal<Error_Signal, InitialLoadError> { }
    public class End_Signal : Zenject.Signal<End_Signal> { }
}
