// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a plain stand-in, not the SDK. There is
// no network: sign-in and the graph calls stay on this machine, and app events go nowhere. As from
// the SDK, the answer to a login or a graph call comes on a later frame (a hidden object's Update
// hands it on), so the game sees its request pending first.
//
// Setting: sign-in succeeds only when FB.StandInUser names a user ("First Last"). It starts from
// the environment variable FB_STAND_IN_USER; the start and the tests may set it. With no user named,
// a login answers "cancelled" (no error, nobody logged in) and graph calls answer with an error.
// The user's id is the name in lower case with '.' for spaces ("ann.smith").
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }
		public string TokenString { get; private set; }

		internal AccessToken(string userId, string tokenString)
		{
			UserId = userId;
			TokenString = tokenString;
		}
	}

	// One answer of the stand-in: an error text, or a result dictionary. ToString gives the raw text.
	class StandInResult : ILoginResult, IGraphResult
	{
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public Texture2D Texture { get { return null; } }

		public StandInResult(string error, IDictionary<string, object> result)
		{
			Error = error;
			ResultDictionary = result;
		}

		public override string ToString()
		{
			if (Error != null)
				return JsonConvert.SerializeObject(new Dictionary<string, object> { { "error", Error } });
			return JsonConvert.SerializeObject(ResultDictionary);
		}
	}

	// What the game sent: a graph call.
	public class StandInRecord
	{
		public string Name;
		public HttpMethod Method;
	}

	// Hands the stand-in's answers to the game in its Update, from the frame after they were asked for.
	public class StandInAnswers : MonoBehaviour
	{
		internal readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();

		void Update()
		{
			List<KeyValuePair<int, Action>> now = pending.FindAll(a => a.Key < Time.frameCount);
			pending.RemoveAll(a => a.Key < Time.frameCount);
			foreach (KeyValuePair<int, Action> answer in now)
				answer.Value();
		}
	}

	public static class FB
	{
		public static string StandInUser = Environment.GetEnvironmentVariable("FB_STAND_IN_USER");

		public static readonly List<StandInRecord> StandInGraphCalls = new List<StandInRecord>();

		static int postCount;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			StandInResult result;
			if (string.IsNullOrEmpty(StandInUser))
			{
				// Nobody to sign in: the user "cancelled".
				AccessToken.CurrentAccessToken = null;
				result = new StandInResult(null, new Dictionary<string, object> { { "cancelled", true } });
			}
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken(UserIdOf(StandInUser), Guid.NewGuid().ToString("N"));
				result = new StandInResult(null, new Dictionary<string, object> {
					{ "user_id", AccessToken.CurrentAccessToken.UserId },
					{ "access_token", AccessToken.CurrentAccessToken.TokenString },
					{ "granted_permissions", new List<string>(permissions) }
				});
			}
			if (callback != null)
				Later(() => callback(result));
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData = null)
		{
			StandInGraphCalls.Add(new StandInRecord { Name = query, Method = method });

			StandInResult result;
			string path = query.TrimStart('/');
			int q = path.IndexOf('?');
			if (q >= 0)
				path = path.Substring(0, q);

			if (!IsLoggedIn)
			{
				result = new StandInResult("An active access token must be used to query information about the current user.", null);
			}
			else if (path == "me" && method == HttpMethod.GET)
			{
				string name = StandInUser.Trim();
				int space = name.IndexOf(' ');
				result = new StandInResult(null, new Dictionary<string, object> {
					{ "id", AccessToken.CurrentAccessToken.UserId },
					{ "first_name", space < 0 ? name : name.Substring(0, space) },
					{ "last_name", space < 0 ? string.Empty : name.Substring(space + 1).Trim() }
				});
			}
			else if (path == "me/permissions" && method == HttpMethod.GET)
			{
				// Login always asks for publish permission here, and it is granted.
				result = new StandInResult(null, new Dictionary<string, object> {
					{ "data", new List<object> { new Dictionary<string, object> { { "permission", "publish_actions" }, { "status", "granted" } } } }
				});
			}
			else if (path == "me/photos" && method == HttpMethod.POST)
			{
				postCount++;
				result = new StandInResult(null, new Dictionary<string, object> {
					{ "id", AccessToken.CurrentAccessToken.UserId + "_photo" + postCount }
				});
			}
			else
			{
				result = new StandInResult("Unknown path components: /" + path, null);
			}

			if (callback != null)
				Later(() => callback(result));
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
		}

		static StandInAnswers answers;

		static void Later(Action answer)
		{
			if (answers == null)
				answers = new GameObject("Facebook stand-in").AddComponent<StandInAnswers>();
			answers.pending.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
		}

		static string UserIdOf(string name)
		{
			return name.Trim().ToLowerInvariant().Replace(' ', '.');
		}
	}
}
