// Stand-in for the Facebook SDK: initializes, but never logs in; every request answers at once with an FBResult that carries an error.
using System.Collections.Generic;
using System.Text.Json;

public delegate void InitDelegate();
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	const string NotLoggedIn = "Not logged in to Facebook";

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return ""; } }
	/// <summary>
	/// AppId is always empty here, where the SDK gives the app id from its settings.
	/// </summary>
	public static string AppId { get { return ""; } }

	public static void Init(InitDelegate onInitComplete)
	{
		// Init finishes inside this call and runs onInitComplete before returning, where the SDK
		// calls it once its asynchronous setup is done.
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Answer(callback, "Facebook login is not available");
	}

	public static void Logout() { }

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
	{
		Answer(callback, NotLoggedIn);
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
		string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		Answer(callback, NotLoggedIn);
	}

	static void Answer(FacebookDelegate callback, string error)
	{
		if (callback != null) callback(new FBResult("", error));
	}
}

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
}

namespace Facebook.MiniJSON
{
	// Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers double.
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { return Read(JsonDocument.Parse(json).RootElement); }
			catch (JsonException) { return null; }
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) obj[p.Name] = Read(p.Value);
					return obj;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var item in e.EnumerateArray()) list.Add(Read(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
