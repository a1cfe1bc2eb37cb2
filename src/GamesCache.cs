/*
 * Keeps the signed-in user's game list between requests. Create makes the single shared instance.
 * Load serves the in-memory list while fewer than duration seconds have passed since the last
 * fetch; otherwise it requests "games", stores the result in memory and in PlayerPrefs under a
 * per-user key, and reports through the bool whether the data is fresh. The stored copy seeds
 * latest after a restart, and Flush clears both copies.
 */
using UnityEngine;
using Obderex.NetUtils;
using Malt;

public class GamesCache {

	const string GAMES_KEY = "CACHED_GAMES";
	static GamesCache _Instance;
	ResourceList<Game> _latest;
	GameListRequest request;
	int duration;
	int lastCacheTime;
	public GamesCache(GameListRequest request, int duration) {
		this.request = request;
		this.duration = duration;
	}

	public static GamesCache Create(GameListRequest request, int duration = 30) {
		// Later calls return the existing instance and ignore their arguments.
		if(_Instance == null) _Instance = new GamesCache(request, duration);
		return _Instance;
	}

	public static GamesCache Instance {
		get { 
			if(_Instance == null) Debug.LogError("You must instantiate GameCache with a call to GameCache.Create() before using it.");
			return _Instance; 
		}
	}

	public ResourceList<Game> latest {
		get {
			if(_latest == null) {
				_latest = cachedGames;
			}
			return _latest;
		}
	}

	public void Load(System.Action<ResourceList<Game>, bool> onSuccess, System.Action<HttpError> onError) {
		// Without a signed-in user neither callback runs.
		if(MaltApi.Instance.me == null) return;
		// Example: with duration 30, a fetch at second 1000 and a Load at second 1020 give 20, so
		// the cached list is returned with false; lastCacheTime is 0 after construction or Flush,
		// so the next Load fetches.
		if(timeElapsedSinceCache < duration) {
			onSuccess(_latest, false);
		} else {
			MaltApi.Instance.Get<ResourceList<Game>>("games", request, (ResourceList<Game> games) => {
				Cache(games);
				onSuccess(games, true);
			}, onError);
		}
	}

	public void Flush() {
		lastCacheTime = 0;
		_latest = null;
		PlayerPrefs.DeleteKey(cacheKey);
	}

	void Cache(ResourceList<Game> games) {
		_latest = games;
		lastCacheTime = currentSeconds;
		string jsonGames = MiniJSON.Json.Serialize(games.properties);
		PlayerPrefs.SetString(cacheKey, jsonGames);
	}

	ResourceList<Game> cachedGames {
		get {
			string jsonGames = PlayerPrefs.GetString(cacheKey, null);
			if(jsonGames != null) {
				return new ResourceList<Game>(MiniJSON.Json.Deserialize(jsonGames));
			}
			return null;
		}
	}

	public string cacheKey {
		get {
			return GAMES_KEY + "_" + MaltApi.Instance.me.user_id;
		}
	}

	int currentSeconds {
		get {
			// Whole seconds since the Unix epoch.
			return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
		}
	}

	int timeElapsedSinceCache {
		get {
			return currentSeconds - lastCacheTime;
		}
	}

}
