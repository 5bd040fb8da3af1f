/*
 * Short parameter names for querying an application's own details, such as version, host, counts,
 * plugins and regional settings. None is 0, so an unset parameter maps to it.
 */
namespace Smart;

// Base Actions Application Short Param
public enum ShortApplication
{
    None,
    /// <summary>
    /// Only Help, Version and Code carry a Note attribute.
    /// </summary>
    [Note("Application Help")]
    Help,
    [Note("Application Version")]
    Version,
    [Note("Application Code")]
    Code,
    Name,
    AppName,
    AppHost,
    Host,
    VirtualHost,
    Type,
    BuildDate,
    PlatformVersion,   
    PlatformDate,    
    Active,            
    UserActive,        
    DatabaseVersion,   
    EnvironmentVersion,
    SettingCount,      
    ActionCount,       
    ServiceCount,      
    Mode,
    Status,
    /// <summary>
    /// plugin and Plugins are distinct members with values 25 and 26.
    /// </summary>
    plugin,
    Plugins,
    HashingOption,
    Languages,
    SessionCount,
    CompressData,
    Zone,
    Country,
    Currency,
    CalendarType,
    LoginType,
    ApplicationMode,
    ApplicationStatus
}
