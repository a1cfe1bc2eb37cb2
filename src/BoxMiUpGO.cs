using UnityEngine;
using System.Collections;
using Malt;
using Obderex.NetUtils;

public class BoxMiUpGO : MonoBehaviour
{
	/// <summary>
	/// The scene's singletons and forms, made from their prefabs at the start.
	/// </summary>
	private static readonly string[] SCENE_PREFABS = { "Scene", "FormMainMenu", "FormGameHud", "FormGameShapeSelect", "FormAccType", "FormPopupOK", "FormPopupYesNo", "FormPopupThinking", "FormStore", "FormSwipeTutorial", "FormEula", "FormAccManagement", "FormFacebookMyRank" };

	public static BoxMiUpGO mInstance
	{
		get;
		private set;
	}

	void Start()
	{
		// Only the first instance to start is kept, and any later one leaves mInstance unchanged.
		if( !mInstance )
		{
			mInstance = this;
			StartCoroutine( Launch() );
		}
	}

	/// <summary>
	/// Sets up Malt and the external config, makes the scene, then signs in with the saved token to
	/// the main menu, or shows the account-type screen when there is none.
	/// </summary>
	IEnumerator Launch()
	{
		MaltApiBase.API_URL = Config.MALT_ENVIRONMENT;
		MaltApi.Create( Config.MALT_API_KEY );
		MaltConfig.GCM_SENDER_ID = Config.GCM_SENDER_ID;
		MaltConfig.FACEBOOK_APP_ID = Config.FACEBOOK_APP_ID;

		ExternalConfig.EXTERNAL_CONFIG_URL = Config.EXTERNAL_CONFIG_URL;
		ExternalConfig.Load( delegate() { Debug.Log( "External config loaded" ); }, delegate( HttpError error ) { Debug.LogWarning( "External config: " + error ); } );

		foreach( string thePrefab in SCENE_PREFABS )
		{
			Instantiate( Resources.Load( "Prefabs/" + thePrefab ) ).name = thePrefab;
		}
		// The forms take their instances and hide themselves in their first frame.
		yield return null;

		if( PlayerPrefs.HasKey( Config.PLAYER_PREFS_MALT_TOKEN ) )
		{
			FormPopupThinking.Show( "Signing in..." );
			MaltApi.Instance.AuthenticateUsingToken( PlayerPrefs.GetString( Config.PLAYER_PREFS_MALT_TOKEN ), delegate() {
				FormPopupThinking.Hide();
				MaltApi.Instance.SetCurrentAsActiveReceiver();
				FormMainMenu.Show( true );
			}, delegate( HttpError error ) {
				Debug.LogWarning( "Token login: " + error );
				FormPopupThinking.Hide();
				FormAccType.Show( 0.0f );
			} );
		}
		else
		{
			FormAccType.Show( 0.0f );
		}
	}
}
