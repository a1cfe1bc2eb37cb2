/*
 * Provides a scene-wide ScreenHelper singleton that builds camera screen info when it starts:
 * first for the main camera, then for a GUI camera found by tag, reusing the main camera's info
 * when no GUI camera is found. GetScreenValues chooses 2D or 3D construction depending on whether
 * the camera is orthographic. Changing orientation first locks the screen to one orientation, then
 * a coroutine re-enables auto-rotation limited to that orientation's family.
 */
using UnityEngine;
using System;
using System.Collections;



public class ScreenHelper : MonoBehaviour
{
    public enum eScreenOrientType
    {
        Portrait,
        Landscape,
    }

    private static ScreenHelper _instance;

    public static ScreenHelper Instance
    {
        get
        {
            // Looks up the first ScreenHelper in the scene and caches it after the first success;
            // returns null while none exists.
            if (_instance == null) _instance = UnityEngine.Object.FindObjectOfType(typeof(ScreenHelper)) as ScreenHelper;

            return _instance;
        }
    }

    public CameraInfo Main;
    public CameraInfo GuiCam;

    public string GuiCameraTag = "GuiCam";

    void Start() {
        Main = GetScreenValues(Camera.main);

        // The tag string is checked as a layer name; if no such layer exists, the tag lookup is
        // skipped and GuiCam falls back to Main.
        if (LayerMask.NameToLayer(GuiCameraTag) != -1) {
            GameObject guiCamObj = GameObject.FindGameObjectWithTag(GuiCameraTag);
            if(guiCamObj != null){
                GuiCam = GetScreenValues(guiCamObj.camera);
            }
        }

        if (GuiCam == null) {
            GuiCam = Main;
        }
    }

    /// <summary>
    /// distanceInZ is used only for perspective cameras; orthographic ones ignore it.
    /// </summary>
    public CameraInfo GetScreenValues(Camera camera, float distanceInZ = 1f)
    {
        if (camera.orthographic)
        {
            return GetScreenValues2D(camera);
        }

        return GetScreenValues3D(camera, distanceInZ);
    }

    public CameraInfo GetScreenValues2D(Camera camera)
    {
        // Main is still null during the first call from Start, so new info is built; later calls
        // for the main orthographic camera return that same shared instance.
        if (Main != null && camera == Main.Camera)
        {
            return Main;
        }

        return new CameraInfo(camera);
    }

    public CameraInfo GetScreenValues3D(Camera camera, float distanceInZ)
    {
        return new CameraInfo(camera, distanceInZ);
    }

    public void SetScreenOrientation(eScreenOrientType eOrientType)
    {
        Screen.orientation = (eOrientType == eScreenOrientType.Portrait) ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
        Debug.Log("Set orientation: " + Screen.orientation);
        StartCoroutine(AllowAutoRotation(eOrientType));
    }

    private IEnumerator AllowAutoRotation(eScreenOrientType eOrientType)
    {
        // The fixed orientation holds for 0.1 seconds before auto-rotation takes over; for
        // Landscape, only LandscapeLeft and LandscapeRight stay enabled.
        yield return new WaitForSeconds(.1f);
        Screen.autorotateToPortrait = (eOrientType == eScreenOrientType.Portrait) ? true : false;
        Screen.autorotateToPortraitUpsideDown = (eOrientType == eScreenOrientType.Portrait) ? true : false;
        Screen.autorotateToLandscapeLeft = (eOrientType == eScreenOrientType.Landscape) ? true : false;
        Screen.autorotateToLandscapeRight = (eOrientType == eScreenOrientType.Landscape) ? true : false;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}
