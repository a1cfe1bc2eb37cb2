/*
 * Gui.Gui drives a touch in this order: BeginTouch, then MoveTouch on each held frame, then
 * EndTouch. A temporary "Touch" object marks the finger while it is down, and its presence tells
 * Update whether a touch is in progress. The button pressed at the start is kept until a drag
 * passes DRAG_CANCEL_DISTANCE. After that, Gui.Gui gets null from GetTouchedButton and sends no
 * press.
 */
using UnityEngine;

/// <summary>
/// A touch area. A press on its collider, or on a button inside it, sends TouchDown to MsgReceiver
/// and the release TouchUp. Dragging moves the object between BoundPosMin and BoundPosMax, on the
/// axes where the two differ, and it keeps drifting with its momentum after the release.
/// </summary>
public class UITouch : MonoBehaviour
{
	/// <summary>
	/// The length, in world units, of the summed drag since BeginTouch beyond which the pressed
	/// button is let go.
	/// </summary>
	private const float DRAG_CANCEL_DISTANCE = 0.1f;
	/// <summary>
	/// Momentum is multiplied by this factor each frame. A last delta of 0.1 falls below 0.001
	/// after 44 frames and carries the object about 0.9 further.
	/// </summary>
	private const float MOMENTUM_DAMPING = 0.9f;

	public string TouchDown = string.Empty;
	public string TouchUp = string.Empty;
	public Transform MsgReceiver;
	public Camera RayCamera;
	public Vector3 BoundPosMin;
	public Vector3 BoundPosMax;

	private Transform mTouchTransform;
	private UIButton mTouchedButton;
	private Vector3 mLastPoint;
	/// <summary>
	/// This is a vector sum, so a drag out and back again ends near zero and keeps the button
	/// pressed.
	/// </summary>
	private Vector3 mDragged;
	/// <summary>
	/// Holds the delta of the last held frame. A finger kept still before release therefore leaves
	/// zero momentum, because MoveTouch still runs with a zero delta.
	/// </summary>
	private Vector3 mMomentum;

	public Transform GetTouchTransform()
	{
		return mTouchTransform;
	}

	public Vector3 GetMomentumPos()
	{
		return mMomentum;
	}

	public UIButton GetTouchedButton()
	{
		return mTouchedButton;
	}

	public void SetTouchedButton(UIButton inButton)
	{
		mTouchedButton = inButton;
	}

	/// <summary>
	/// Drops any touch and its button, stops the drift and pulls the object back inside the current
	/// bounds.
	/// </summary>
	public void Reset()
	{
		DestroyTouchTransform();
		mMomentum = Vector3.zero;
		transform.position = Clamp(transform.position);
	}

	public void DestroyTouchTransform()
	{
		if (mTouchTransform)
		{
			Destroy(mTouchTransform.gameObject);
		}
		mTouchTransform = null;
		mTouchedButton = null;
	}

	public void BeginTouch(Vector3 inScreenPos, UIButton inButton)
	{
		DestroyTouchTransform();
		mTouchTransform = new GameObject("Touch").transform;
		mTouchTransform.position = GetWorldPoint(inScreenPos);
		mTouchedButton = inButton;
		mLastPoint = mTouchTransform.position;
		mDragged = Vector3.zero;
		mMomentum = Vector3.zero;
		SendToReceiver(TouchDown);
	}

	public void MoveTouch(Vector3 inScreenPos)
	{
		if (!mTouchTransform)
			return;

		Vector3 thePoint = GetWorldPoint(inScreenPos);
		Vector3 theDelta = Scrollable(thePoint - mLastPoint);
		mLastPoint = thePoint;
		mTouchTransform.position = thePoint;
		mDragged += theDelta;
		mMomentum = theDelta;
		// At a bound, further dragging is absorbed by Clamp, but mDragged still grows and can
		// still cancel the button.
		transform.position = Clamp(transform.position + theDelta);

		// A real drag is a scroll, not a press of the button under the finger.
		if (mTouchedButton && mDragged.magnitude > DRAG_CANCEL_DISTANCE)
		{
			mTouchedButton.SetState(UIButton.eState.Normal);
			mTouchedButton.SendMessage("ButtonExit", SendMessageOptions.DontRequireReceiver);
			mTouchedButton = null;
		}
	}

	public void EndTouch()
	{
		if (mTouchTransform)
		{
			Destroy(mTouchTransform.gameObject);
		}
		mTouchTransform = null;
		SendToReceiver(TouchUp);
	}

	private void Update()
	{
		// Drifting happens only between touches; a new BeginTouch zeroes mMomentum and stops it.
		if (!mTouchTransform && mMomentum.magnitude > 0.001f)
		{
			mMomentum *= MOMENTUM_DAMPING;
			transform.position = Clamp(transform.position + mMomentum);
		}
	}

	private void SendToReceiver(string inMessage)
	{
		if (inMessage.Length > 0)
		{
			// Without a MsgReceiver, the messages start at this object and go up through its
			// parents.
			Transform theReceiver = MsgReceiver ? MsgReceiver : transform;
			theReceiver.SendMessageUpwards(inMessage, SendMessageOptions.DontRequireReceiver);
		}
	}

	private Vector3 GetWorldPoint(Vector3 inScreenPos)
	{
		Camera theCamera = RayCamera ? RayCamera : Camera.main;
		// The ray's origin serves as the finger's point in the world. With an orthographic camera,
		// it moves in step with the finger on screen.
		return theCamera.ScreenPointToRay(inScreenPos).origin;
	}

	private Vector3 Scrollable(Vector3 inDelta)
	{
		Vector3 theDelta = Vector3.zero;
		for (int i = 0; i < 3; ++i)
		{
			// An axis whose minimum equals its maximum is locked. With min (0,0,0) and max
			// (0,3,0), only y scrolls, between 0 and 3.
			if (BoundPosMin[i] != BoundPosMax[i])
			{
				theDelta[i] = inDelta[i];
			}
		}
		return theDelta;
	}

	private Vector3 Clamp(Vector3 inPos)
	{
		for (int i = 0; i < 3; ++i)
		{
			if (BoundPosMin[i] != BoundPosMax[i])
			{
				inPos[i] = Mathf.Clamp(inPos[i], BoundPosMin[i], BoundPosMax[i]);
			}
		}
		return inPos;
	}
}
