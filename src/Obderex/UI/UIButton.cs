using UnityEngine;

/// <summary>
/// A pressable control. Gui.Gui sends ButtonDown, ButtonUp and ButtonExit to its own object, and a
/// release over the button also sends Message upwards to the form that handles it.
/// </summary>
public class UIButton : MonoBehaviour
{
	public enum eState
	{
		Normal,
		Pressed,
		Disabled,
	}

	public string Message = string.Empty;

	private eState mState = eState.Normal;
	public eState State
	{
		get { return mState; }
	}

	public void SetState(eState inState)
	{
		mState = inState;
	}
}
