/*
 * A popup with two buttons, kept in mInstance by Awake, which also hides it. Show fills the three
 * texts, replaces any earlier callback and shows the popup. GuiYes and GuiNo both go through
 * Answer, so the callback receives the current text of the button that was pressed.
 */
using UnityEngine;

/// <summary>
/// A question with two buttons. The callback gets the text of the button pressed.
/// </summary>
public class FormPopupYesNo : MonoBehaviour
{
	public static FormPopupYesNo mInstance;

	public TextMesh TextMessage;
	public TextMesh TextYes;
	public TextMesh TextNo;

	private System.Action<string> mCallback;

	private void Awake()
	{
		mInstance = this;
		gameObject.SetActive(false);
	}

	public static void Show(string inMessage, string inYes, string inNo, System.Action<string> inCallback)
	{
		if (mInstance)
		{
			mInstance.TextMessage.text = inMessage;
			mInstance.TextYes.text = inYes;
			mInstance.TextNo.text = inNo;
			mInstance.mCallback = inCallback;
			mInstance.gameObject.SetActive(true);
		}
	}

	public static void Hide()
	{
		if (mInstance)
		{
			mInstance.gameObject.SetActive(false);
		}
	}

	private void GuiYes()
	{
		Answer(TextYes.text);
	}

	private void GuiNo()
	{
		Answer(TextNo.text);
	}

	private void Answer(string inButton)
	{
		// Hiding comes first, so a callback that opens another popup, or this one again, is not
		// hidden afterwards.
		Hide();
		if (mCallback != null)
		{
			mCallback(inButton);
		}
	}
}
