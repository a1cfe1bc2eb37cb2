/*
 * Shows a text log on screen. Awake stores the component in the static Instance, the static Log
 * and Clear forward to it, and OnGUI draws the whole buffer, so a TestLog must be awake before any
 * call.
 */
using System.Text;
using UnityEngine;

public class TestLog : MonoBehaviour
{
    public static TestLog Instance;

    private StringBuilder log = new StringBuilder();

    public static void Log(string text)
    {
        Instance._Log( text );
    }

    public static void Clear()
    {
        Instance._Clear();
    }

    void Awake()
    {
        Instance = this;
    }

    void OnGUI()
    {
        // Integer division: with a width of 800, w = 380 and the label starts at x = 410.
        float w = Screen.width / 2 - 20;
        float h = Screen.height - 20;
        GUI.Label( new Rect( Screen.width - w - 10f, 10f, w, h ), log.ToString() );
    }

    void _Clear()
    {
        log = new StringBuilder();
    }

    void _Log(string text)
    {
        // Newest entries appear first, and text of 300 characters or more is discarded without any
        // notice.
        if (text.Length < 300)
            log.Insert(0, text + "\n\n");
    }
}
