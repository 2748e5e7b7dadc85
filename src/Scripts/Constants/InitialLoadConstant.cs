/// <summary>
/// Lists, as one enum per startup stage, the ordered steps of announcement loading, the login
/// check, cloud-save loading, local IAP schedule loading and config patching. Every enum starts at
/// 0 and ends with COUNT, so COUNT equals that stage's number of steps.
/// </summary>
public class InitialLoadConstant
{
    public enum AnnouncementLoadProgressEnum
    {
        INIT_LOAD_ANNOUNCEMENT = 0,
        START_CHECK_LOGIN,
        COMPLETE_CHECK_LOGIN,
        START_DOWNLOAD_TITLE_NEWS,
        COMPLETE_DOWNLOAD_TITLE_NEWS,
        EXTRACT_TITLE_NEWS,
        CREATE_ANNOUNCEMENT_DATA,
        LOAD_FROM_LOCAL_ANNOUNCEMENT,
        FILTER_ANNOUNCEMENT,
        APPLY_ANNOUNCEMENT_CACHE,
        INIT_LOAD_ANNOUNCEMENT_COMPLETE,

        /// <summary>
        /// COUNT is 11 here; new steps go above it so that it keeps matching the step count.
        /// </summary>
        COUNT,
    }
    
    public enum CheckLoginEnum
    {
        CHECK_LOGIN = 0,
        CHECK_LOGIN_COMPLETE,
        
        /// <summary>
        /// COUNT is 2 here.
        /// </summary>
        COUNT,
    }

    public enum CloudSaveLoadProgressEnum
    {
        INIT_LOAD_CLOUD_SAVE = 0,
        START_DOWNLOAD_PROGRESS,
        LOAD_FROM_LOCAL_DATA,
        APPLY_CLOUD_DATA_TO_CACHE,
        INIT_LOAD_CLOUD_COMPLETED,

        /// <summary>
        /// COUNT is 5 here.
        /// </summary>
        COUNT,
    }

    public enum IAPLocalScheduleLoadProgressEnum
    {
        INIT_LOCAL_IAP_SCHEDULE = 0,
        LOAD_LOCAL_OFFER,
        LOAD_LEVEL_SCHEDULE,
        INIT_LOCAL_IAP_SCHEDULE_COMPLETED,
        
        /// <summary>
        /// COUNT is 4 here.
        /// </summary>
        COUNT,
    }

    public enum PatchSystemProgressEnum
    {
        INIT_GAME_CONFIG = 0,
        START_DOWNLOAD_PROGRESS,
        DOWNLOAD_REMOTE_CONFIG,
        DECRYPT_REMOTE_CONFIG,
        VALIDATE_REMOTE_CONFIG,
        SAVE_TO_LOCAL_CONFIG,
        START_LOAD_CONFIG_PROGRESS,
        LOAD_FROM_LOCAL_CONFIG,
        LOAD_DEFAULT_CONFIG,
        APPLY_CONFIG,
        INIT_GAME_CONFIG_COMPLETED,

        /// <summary>
        /// COUNT is 11 here, and it must stay the last member.
        /// </summary>
        COUNT,
    }
}
