using System.Diagnostics;
using Malt;
using Obderex.NetUtils;
using UnityEngine;
using Xunit;

/// <summary>
/// A fresh engine scene, temp saves and the in-process stand-in server (from stubs/Server/seed.json)
/// that every WWW request goes to; MaltApi signed out.
/// </summary>
public sealed class StandIn : IDisposable
{
	public readonly StandInServer Server;
	readonly string saves;

	public StandIn()
	{
		saves = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saves);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saves);
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../src")));
		EngineHost.Reset();
		Server = StandInServer.Start(0, Path.Combine(AppContext.BaseDirectory, "seed.json"));
		Environment.SetEnvironmentVariable("UNITY_WWW_HOST", "127.0.0.1:" + Server.Port);
		MaltApiBase.API_URL = MaltEnvironment.PRODUCTION;
		MaltApi.Create("test-key").Logout();
	}

	public void Dispose()
	{
		Server.Dispose();
		EngineHost.Reset();
		Directory.Delete(saves, true);
	}

	/// <summary>Runs frames until done() holds, failing after 10 seconds.</summary>
	public static void Until(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done() && clock.Elapsed.TotalSeconds < 10) EngineHost.Frame();
		Assert.True(done(), "timed out");
	}

	/// <summary>Starts a call that ends in onSuccess or onError, runs frames until it does, and gives the error.</summary>
	public static HttpError Run(Action<Action, Action<HttpError>> call)
	{
		bool done = false;
		HttpError error = null;
		call(() => done = true, e => { error = e; done = true; });
		Until(() => done);
		return error;
	}

	public static T Get<T>(string path, object id, RequestObject request = null) where T : Obderex.HashtableObject
	{
		T result = null;
		Assert.Null(Run((ok, fail) => MaltApi.Instance.Get<T>(path, id, request ?? new RequestObject(), r => { result = r; ok(); }, fail)));
		return result;
	}

	public static void SignIn(string token = "tester-token") =>
		Assert.Null(Run((ok, fail) => MaltApi.Instance.AuthenticateUsingToken(token, ok, fail)));
}
