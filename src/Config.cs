/// <summary>
/// Fixed build settings. Renaming a PLAYER_PREFS key orphans values already saved under the old
/// name on players' devices.
/// </summary>
public class Config
{
    public const int VERSION = 1;
    /// <summary>
    /// This is distinct from ExternalConfig.EXTERNAL_CONFIG_URL, which is the URL
    /// ExternalConfig.Load reads.
    /// </summary>
    public const string EXTERNAL_CONFIG_URL = "https://storage.example/game/dev/external_config.txt";
    public const string TUTORIAL_VIDEO = "";
    public const string WEB_STORE_URL = "http://store.example/";
    public const string MALT_ENVIRONMENT = "https://api.example/api/v1/";
    public const string MALT_API_KEY = "YOUR_MALT_API_KEY";
    public const string GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";
    public const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";

    /// <summary>
    /// Key used for PlayerPrefs.HasKey and PlayerPrefs.GetString, whose value represents the user's unique token.
    /// </summary>
    public const string PLAYER_PREFS_MALT_TOKEN = "MaltUserToken";

    /// <summary>
    /// Key used for PlayerPrefs.HasKey and PlayerPrefs.GetInt, whose value represents if the user disabled ads.
    /// </summary>
    public const string PLAYER_PREFS_NO_ADS = "AdsDisabled";

    /// <summary>
    /// Key used for PlayerPrefs.HasKey and PlayerPrefs.GetInt, whose value represents if the user disabled sound.
    /// </summary>
    public const string PLAYER_PREFS_SOUND = "SoundOn";

    /// <summary>
    /// Key used for PlayerPrefs.HasKey and PlayerPrefs.GetInt, whose value represents if the user disabled music.
    /// </summary>
    public const string PLAYER_PREFS_MUSIC = "MusicOn";
}
