/*
 * Checks GamesCache against the server's game list with a two-second duration. The first Load
 * fetches. A second Load inside the window returns the same list without fetching, even after
 * server data changed. A new cache reads the copy kept in PlayerPrefs, and after expiry or Flush
 * the next Load fetches again.
 */
using Malt;
using UnityEngine;
using Xunit;
using static StandIn;

// J19: GamesCache answers from its cache within its duration, else fetches; PlayerPrefs keeps a copy.
public class GamesCacheTests : IDisposable
{
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	/// <summary>
	/// Turns the callback-style Load into one blocking call that returns the list and whether it
	/// came from the server.
	/// </summary>
	static (ResourceList<Game> games, bool fetched) Load(GamesCache cache)
	{
		ResourceList<Game> games = null;
		bool fetched = false;
		Assert.Null(Run((ok, fail) => cache.Load((g, f) => { games = g; fetched = f; ok(); }, fail)));
		return (games, fetched);
	}

	[Fact]
	public void Load_UsesTheCacheWithinItsDurationThenFetches()
	{
		SignIn();
		GameListRequest request = new GameListRequest(50, null, null, null, "INVITED,TAKEN");
		GamesCache cache = new GamesCache(request, 2);
		var first = Load(cache);
		Assert.True(first.fetched);
		Assert.Equal(5, first.games.Count());

		Assert.Null(Run((ok, fail) => MaltApi.Instance.Put("seats", "11", new SeatUpdateRequest { data = "{\"coins\":1}" }, ok, fail)));
		var cached = Load(cache);
		Assert.False(cached.fetched);
		Assert.Same(first.games, cached.games);

		ResourceList<Game> saved = new GamesCache(request, 2).latest;
		Assert.Equal(first.games.Select(g => g.game_id), saved.Select(g => g.game_id));
		Assert.Equal("bob", saved[0].seats[1].user.username);
		Assert.Equal(first.games[0].last_turn, saved[0].last_turn);

		// Sleeping 2.1 s passes the two-second duration, so the next Load fetches and shows the
		// seat change made earlier.
		Thread.Sleep(2100);
		var later = Load(cache);
		Assert.True(later.fetched);
		Assert.Equal("{\"coins\":1}", later.games[0].seats[0].data);

		cache.Flush();
		Assert.False(PlayerPrefs.HasKey(cache.cacheKey));
		Assert.True(Load(cache).fetched);
	}
}
