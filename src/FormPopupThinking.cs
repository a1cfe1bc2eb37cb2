using UnityEngine;

/// <summary>
/// A busy message that holds off the player's touches until it is hidden.
/// </summary>
public class FormPopupThinking : MonoBehaviour
{
	public static FormPopupThinking mInstance;

	public TextMesh TextMessage;

	private void Awake()
	{
		mInstance = this;
		gameObject.SetActive(false);
	}

	public static void Show(string inMessage)
	{
		if (mInstance)
		{
			mInstance.TextMessage.text = inMessage;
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
}
