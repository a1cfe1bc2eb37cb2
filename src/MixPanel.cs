/*
 * Lazily creates and caches one Android-backed base tracker and one people tracker. Later reads of
 * Base and People return the same instances.
 */
using UnityEngine;
using MiniJSON;

public class MixPanel
{
    private static IMixPanelBase _Base;
    private static IMixPanelPeople _People;

    public static IMixPanelBase Base {
        get {
	        if (_Base == null) {
                _Base = new AndroidMixPanelBase();
            }
            return _Base;
        }
    }

    public static IMixPanelPeople People {
        get {
	        if (_People == null) {
                _People = new AndroidMixPanelPeople();
            }
            return _People;
        }
    }
}
