/*
 * Sends a GET request to the rank update endpoint with the signed-in user's ID and this app's
 * ID_APP. Without a signed-in user nothing is sent.
 */
using UnityEngine;

using Obderex.NetUtils;
using Malt;


public class UserData
{
	public const int ID_APP = 3;
	
    public UserData()
    {
		
    }

    public static void SaveWonGameCount()
    {
        if(MaltApi.Instance.me == null) return;
		
		const string URL = "http://game-server.example/PHP/RANK_UPDATE.php";
		HttpRequest theRequest = HttpRequest.Create(URL);
		theRequest.method = HttpRequest.HttpMethod.GET;
		theRequest.data.Add("IDuser", MaltApi.Instance.me.user_id);
		theRequest.data.Add("IDapp", ID_APP);
		theRequest.Send();
    }
}
