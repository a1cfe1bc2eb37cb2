using UnityEngine;

namespace Gui
{
	/// <summary>
	/// Finds the control under the finger through the cameras, nearest camera first, and drives
	/// UIButton and UITouch. FocusControl is the last control pressed, for the Gui handlers to read.
	/// </summary>
	public class Gui : MonoBehaviour
	{
		public static Transform FocusControl;

		private UIButton mPressed;
		private UITouch mTouch;

		private void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				Press(Input.mousePosition);
			}
			else if (Input.GetMouseButton(0))
			{
				if (mTouch)
				{
					mTouch.MoveTouch(Input.mousePosition);
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				Release(Input.mousePosition);
			}
		}

		private void Press(Vector3 inScreenPos)
		{
			mPressed = null;
			mTouch = null;

			Transform theHit = HitControl(inScreenPos);
			if (!theHit)
				return;

			for (Transform t = theHit; t != null && !mPressed; t = t.parent)
			{
				mPressed = t.GetComponent<UIButton>();
			}
			if (mPressed && mPressed.State == UIButton.eState.Disabled)
			{
				mPressed = null;
			}

			// A touch area takes the press on its own collider, or on a button inside it.
			mTouch = theHit.GetComponent<UITouch>();
			for (Transform t = theHit.parent; t != null && mPressed && !mTouch; t = t.parent)
			{
				mTouch = t.GetComponent<UITouch>();
			}

			if (mPressed)
			{
				FocusControl = mPressed.transform;
				mPressed.SetState(UIButton.eState.Pressed);
				mPressed.SendMessage("ButtonDown", SendMessageOptions.DontRequireReceiver);
			}
			if (mTouch)
			{
				mTouch.BeginTouch(inScreenPos, mPressed);
			}
		}

		private void Release(Vector3 inScreenPos)
		{
			UIButton theButton = mPressed;
			if (mTouch)
			{
				// The touch may have dropped its button, after a drag or a long press.
				theButton = mTouch.GetTouchedButton();
				mTouch.EndTouch();
			}
			if (theButton && theButton.State == UIButton.eState.Pressed)
			{
				theButton.SetState(UIButton.eState.Normal);
				Transform theHit = HitControl(inScreenPos);
				if (theHit && (theHit == theButton.transform || theHit.IsChildOf(theButton.transform)))
				{
					FocusControl = theButton.transform;
					theButton.SendMessage("ButtonUp", SendMessageOptions.DontRequireReceiver);
					if (theButton && theButton.Message.Length > 0)
					{
						theButton.SendMessageUpwards(theButton.Message, SendMessageOptions.DontRequireReceiver);
					}
				}
				else
				{
					theButton.SendMessage("ButtonExit", SendMessageOptions.DontRequireReceiver);
				}
			}
			mPressed = null;
			mTouch = null;
		}

		private Transform HitControl(Vector3 inScreenPos)
		{
			Camera[] theCameras = Camera.allCameras;
			System.Array.Sort(theCameras, (a, b) => b.depth.CompareTo(a.depth));
			foreach (Camera theCamera in theCameras)
			{
				RaycastHit theHit;
				if (Physics.Raycast(theCamera.ScreenPointToRay(inScreenPos), out theHit, theCamera.farClipPlane, theCamera.cullingMask))
				{
					return theHit.transform;
				}
			}
			return null;
		}
	}
}
