/*
 * A popup with one button, kept in mInstance by Awake, which also hides it. Show fills both texts,
 * keeps the callback and shows the popup, but does nothing when no instance exists. GuiOK hides
 * the popup and then gives the button's text to the callback, if there is one.
 */
using UnityEngine;

/// <summary>
/// A message with one button. The callback, when given, gets the button's text.
/// </summary>
public class FormPopupOK : MonoBehaviour
{
	public static FormPopupOK mInstance;

	public TextMesh TextMessage;
	public TextMesh TextButton;

	private System.Action<string> mCallback;

	private void Awake()
	{
		mInstance = this;
		gameObject.SetActive(false);
	}

	public static void Show(string inMessage, string inButton, System.Action<string> inCallback)
	{
		if (mInstance)
		{
			mInstance.TextMessage.text = inMessage;
			mInstance.TextButton.text = inButton;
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

	private void GuiOK()
	{
		// Hiding comes first, so a callback that shows the popup again leaves it shown.
		Hide();
		if (mCallback != null)
		{
			mCallback(TextButton.text);
		}
	}
}
