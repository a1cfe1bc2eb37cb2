/*
 * Sends gameplay and purchase events to MixPanel and Flurry, and measures how long named events
 * last. Start sets up the MixPanel identity from the device identifier and records the component
 * as mInstance. TrackEvent cleans up a name and sends it at once. TrackEventTimed and
 * EndTrackEventTimed bracket a span: the start call adds an entry to a static list and starts a
 * once-per-second Tick on mInstance, and the end call reports how many ticks passed. Timed events
 * only advance while an Analytics component is set in mInstance to run Tick.
 */
using System;

public class Analytics : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Every Start overwrites this, so the last component to start wins; MixPanel setup runs only
    /// while it is still null.
    /// </summary>
    public static Analytics mInstance;

    public const string EVENT_NUDGE = "NUDGE";
    public const string EVENT_RECHALLENGE = "RECHALLENGE";
    public const string EVENT_PHOTO_CAMERA = "PHOTO_CAMERA";
    public const string EVENT_PHOTO_GALLERY = "PHOTO_GALLERY";
    public const string EVENT_TUTORIAL_MAINMENU = "TUTORIAL_MAINMENU";
    public const string EVENT_PURCHASE_SHAPE_RECTANGLE = "PURCHASE_SHAPE_RECTANGLE";
    public const string EVENT_PURCHASE_SHAPE_DIAMOND = "PURCHASE_SHAPE_DIAMOND";
    public const string EVENT_PURCHASE_SHAPE_PYRAMID = "PURCHASE_SHAPE_PYRAMID";
    public const string EVENT_PURCHASE_SHAPE_DODECAHEDRON = "PURCHASE_SHAPE_DODECAHEDRON";
    public const string EVENT_PURCHASE_SHAPE_GEM = "PURCHASE_SHAPE_GEM";
    public const string EVENT_PURCHASE_SHAPE_PRISM = "PURCHASE_SHAPE_PRISM";
    public const string EVENT_PURCHASE_SHAPE_GLOBE = "PURCHASE_SHAPE_GLOBE";
    public const string EVENT_PURCHASE_COLOR_SET1 = "PURCHASE_COLOR_SET1";
    public const string EVENT_PURCHASE_COLOR_SET2 = "PURCHASE_COLOR_SET2";
    public const string EVENT_PURCHASE_COLOR_SET3 = "PURCHASE_COLOR_SET3";
    public const string EVENT_PURCHASE_COLOR_SET4 = "PURCHASE_COLOR_SET4";
    public const string EVENT_PURCHASE_COLOR_SET5 = "PURCHASE_COLOR_SET5";
    public const string EVENT_PURCHASE_COLOR_SET6 = "PURCHASE_COLOR_SET6";

    private const string API_TOKEN_IOS = "YOUR_MIXPANEL_TOKEN";

    public class TimedEvent
    {
        public string Event;
        public int Time;

        public void Tick() { Time++; }
    }
    /// <summary>
    /// Static, so pending timed events are not tied to one component; entries may share a name, and
    /// ending one removes the earliest added.
    /// </summary>
    static System.Collections.Generic.List<TimedEvent> mTimedEvents = new System.Collections.Generic.List<TimedEvent>();

    void Start()
    {
        if(mInstance == null)
        {
            // set up mixpanel
            MixPanel.Base.Create(API_TOKEN_IOS);
            string uid = GetUniqueID();

            // distinguish our users
            MixPanel.People.SetDistinctId(uid);
            MixPanel.Base.Identify(uid);

            // distinguish game version
            MixPanel.People.SetProperty("unity_version", UnityEngine.Application.unityVersion);
            MixPanel.Base.Flush();

            MixPanel.People.AddPushDeviceToken(Config.GCM_SENDER_ID);
        }

        mInstance = this;
    }
    
    void OnDisable()
    {
        mTimedEvents.Clear();
    }
    
    /// <summary>
    /// Each flag picks an output: a MixPanel event, a MixPanel people counter raised by one, or a
    /// Flurry event. The MixPanel queue is flushed even when all three flags are false, and a null
    /// name throws before anything is sent.
    /// </summary>
    public static void TrackEvent(string inEvent, bool inBase = true, bool inPeople = true, bool inFlurry = true)
    {
        // clean up event string, just in case
        inEvent = inEvent.Replace(" ", string.Empty);
        inEvent = inEvent.Replace("\n", string.Empty);
        // Spaces and newlines are removed before this check, so "Form Submit" becomes "FormSubmit"
        // and then "Submit".
        if(inEvent.StartsWith("Form"))
            inEvent = inEvent.Substring(4);
        
        // send the events
        if(inBase)
            MixPanel.Base.Track(inEvent, null);
        if(inPeople)
            MixPanel.People.Increment(inEvent, 1);
        if(inFlurry)
            FlurryBinding.Flurry_trackEvent(inEvent);
        MixPanel.Base.Flush();
    }
    
    public static void TrackEventTimed(string inEvent)
    {
        TimedEvent createEvent = new TimedEvent();
        createEvent.Event = inEvent;
        createEvent.Time = 0;
        mTimedEvents.Add(createEvent);
        
        // Without an instance the entry is still stored but its Time stays at 0; the IsInvoking
        // check keeps a second InvokeRepeating from doubling the tick rate.
        if(mInstance && !mInstance.IsInvoking("Tick"))
            mInstance.InvokeRepeating("Tick", 1f, 1f);
    }
    
    public static void EndTrackEventTimed(string inEvent, bool inBase = true, bool inPeople = true)
    {
        int timedIndex = -1;
        for(int i = 0; i < mTimedEvents.Count; ++i)
        {
            if(mTimedEvents[i].Event == inEvent)
            {
                timedIndex = i;
                break;
            }
        }
        
        // A name with no pending entry sends nothing and leaves the list and ticking unchanged.
        if(timedIndex >= 0)
        {            
            System.Collections.Generic.Dictionary<string, object> timedInfo = 
                new System.Collections.Generic.Dictionary<string, object>();
            // Time is the number of whole seconds counted by Tick, so an event ended after five
            // ticks reports 5.
            timedInfo.Add("time", mTimedEvents[timedIndex].Time);

            if(inBase)
                MixPanel.Base.Track(inEvent, timedInfo);
            if(inPeople)
            {
                // People properties get both "time" and the event name set to 1, for example
                // {"time":5,"Level":1}.
                timedInfo.Add(inEvent, 1);
                MixPanel.People.SetProperties(timedInfo);
            }

            mTimedEvents.RemoveAt(timedIndex);
            
            // Ticking stops once no timed events remain and is restarted by the next
            // TrackEventTimed.
            if(mInstance && mTimedEvents.Count == 0)
                mInstance.CancelInvoke("Tick");
        }
    }
    
    /// <summary>
    /// Run by InvokeRepeating one second after the first timed event starts, then every second.
    /// </summary>
    void Tick()
    {
        foreach(TimedEvent timedEvent in mTimedEvents)
            timedEvent.Tick();
    }
    
    private static string GetUniqueID()
    {
        return UnityEngine.SystemInfo.deviceUniqueIdentifier;
    }
}
