using UnityEngine;

/// <summary>
/// A camera as ScreenHelper saw it: orthographic cameras are taken as they are, perspective ones at
/// a distance along their view.
/// </summary>
public class CameraInfo
{
	public readonly Camera Camera;
	public readonly float DistanceInZ;

	public CameraInfo(Camera inCamera, float inDistanceInZ = 0.0f)
	{
		Camera = inCamera;
		DistanceInZ = inDistanceInZ;
	}
}
