/*
 * Holds store and in-app purchase settings that are fetched over HTTP as a hashtable. Load
 * requests EXTERNAL_CONFIG_URL and, on success, builds a new ExternalConfig as the shared instance
 * before calling onSuccess. Instance throws until that has happened. The constructor reads the
 * version and the store items, and keeps only the visible entries of each platform's purchase
 * list.
 */
using Obderex;
using Obderex.NetUtils;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloaded at runtime.  Used as our fallback method of distributing external
/// data like the IDs of the in-app purchases and store items for sale.
/// </summary>
public class ExternalConfig : HashtableObject
{
    public readonly ExternalVersion version;
    public readonly List<IosIapData> ios_iaps = new List<IosIapData>();
    public readonly List<AndroidIapData> android_iaps = new List<AndroidIapData>();
    public readonly List<WebplayerIapData> webplayer_iaps = new List<WebplayerIapData>();

    public readonly List<StoreItemData> store_items;

    public ExternalConfig(Hashtable properties) : base(properties)
    {
        // The version is read from the "android_version" key.
        version = this.GetHashtableObject<ExternalVersion>("android_version");

        store_items = this.GetList<StoreItemData>("store_items");

        // only store IAPs which are visible
        List<IosIapData> tempIosIaps = this.GetList<IosIapData>("ios_iaps");
        // Each platform list is filtered by its entry's visible flag, so hidden purchases never
        // reach ios_iaps, android_iaps or webplayer_iaps.
        foreach (IosIapData iap in tempIosIaps)
        {
            if (iap.visible) ios_iaps.Add(iap);
        }

        List<AndroidIapData> tempAndroidIaps = this.GetList<AndroidIapData>("android_iaps");
        foreach (AndroidIapData iap in tempAndroidIaps)
        {
            if (iap.visible) android_iaps.Add(iap);
        }

        List<WebplayerIapData> tempWebplayerIaps = this.GetList<WebplayerIapData>("webplayer_iaps");
        foreach (WebplayerIapData iap in tempWebplayerIaps)
        {
            if (iap.visible) webplayer_iaps.Add(iap);
        }
    }

    public const string DEVELOPMENT_URL = "https://storage.example/game/dev/external_config.txt";
    public const string PRODUCTION_URL = "https://storage.example/game/prod/external_config.txt";
    public static string EXTERNAL_CONFIG_URL;

    private static ExternalConfig _Instance;
    public static ExternalConfig Instance
    {
        get
        {
            if (_Instance == null) throw new System.Exception("ExternalConfig has not been loaded yet.  Use ExternalConfig.Load() to do this.");
            return _Instance;
        }
    }

    public static void Load(System.Action onSuccess, System.Action<HttpError> onError)
    {
        HttpRequest request = HttpRequest.Create(EXTERNAL_CONFIG_URL);
        request.Send(
            new HttpRequest.HashtableCallback((Hashtable result) =>
            {
                // Each successful Load replaces the previous instance; a failed one leaves it as
                // it was and just passes the error to onError.
                _Instance = new ExternalConfig(result);
                onSuccess();
            }),
            new HttpRequest.ErrorCallback((HttpError error) => { onError(error); })
        );
    }
}

public class AndroidIapData : HashtableObject
{
    public readonly string iap_string;
    public readonly string cost;
    public readonly int amount;
    public readonly bool is_new;
    public readonly bool is_sale;


    /// <summary>
    /// Always true, so the Android filter in ExternalConfig keeps every entry.
    /// </summary>
    public bool visible 
    { 
        get 
        {       
            return true;
        }
    }
            
    /// <summary>
    /// The keys differ from the field names: "sale" fills is_sale and "new" fills is_new. The
    /// defaults passed in are null, 0 and false.
    /// </summary>
    public AndroidIapData(object properties) : base(properties)
    {
        iap_string = GetString("iap_string", null);
        cost = GetString("cost", null);
        amount = GetInt("amount", 0);
        is_sale = GetBool("sale", false);
        is_new = GetBool("new", false);
    }
}
