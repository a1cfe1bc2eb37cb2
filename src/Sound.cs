using UnityEngine;

/// <summary>
/// Plays the game's sound effects through the AudioSource of the scene object that holds it, one
/// clip per eSoundID in the same order. Silent while the player has turned sound off.
/// </summary>
public class Sound : MonoBehaviour
{
	public enum eSoundID
	{
		move_press,
		move_release,
		box_one,
		box_two,
		box_three,
	}

	private static Sound mInstance;

	public AudioClip[] Clips;

	private void Awake()
	{
		mInstance = this;
	}

	public static void PlayOneShot(eSoundID inID)
	{
		if (mInstance && PlayerPrefs.GetInt(Config.PLAYER_PREFS_SOUND, 1) != 0)
		{
			mInstance.audio.PlayOneShot(mInstance.Clips[(int)inID]);
		}
	}
}
