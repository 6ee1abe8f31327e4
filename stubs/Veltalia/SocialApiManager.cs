// Stand-in for the Veltalia Social API client (SocialApiManager, Veltalia.SocialApi): a plain
// stand-in for the game's server, not the client. There is no network: the "server" is a folder on
// this machine, and every answer goes to the listeners at once, during the request.
//
// - Login: this device's login id is kept in <data>/localstorage.txt (made on the first login);
//   the account it logs into is the login id, until a Facebook link moves it to the account that
//   Facebook user is already linked to.
// - Saves: SaveGameData keeps the object as JSON in the account's folder; LoadGameData gives the
//   same text back (ResourceNotFound when the account has none). getSaveHash is the hash of the
//   text last saved or loaded.
// - Server time: the machine clock (UTC).
// Setting: SocialApiManager.StandInFolder is the server folder; when null it is
// <Application.persistentDataPath>/server. Devices (data folders) that share one server folder
// share its accounts.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Veltalia.SocialApi;

public class SocialApiManager
{
	public static string StandInFolder;

	static SocialApiManager instance;

	public static SocialApiManager Instance
	{
		get
		{
			if (instance == null)
				instance = new SocialApiManager();
			return instance;
		}
	}

	public SocialApiSettings Settings = new SocialApiSettings();

	public event Action OnCriticalErrorEvent;
	public event Action<string> OnLoginSuccessful;
	public event Action<ClientError> OnLoginFailed;
	public event Action OnSaveSuccess;
	public event Action<ClientError> OnSaveFailed;
	public event Action<string, bool> OnGameDataLoaded;
	public event Action<ClientError> OnGameDataLoadFail;
	public event Action<DateTime> OnServerTimeRecieved;
	public event Action<ClientError> OnGetTimeFailed;
	public event Action<string> OnServerVersionRecieved;
	public event Action<ClientError> OnGetVersionFailed;
	public event Action<bool> OnFacebookAccountLinked;
	public event Action<ClientError> OnFacebookAccountLinkFailed;

	string loginId;
	string accountId;
	string saveHash;

	static string ServerFolder
	{
		get { return StandInFolder ?? Path.Combine(Application.persistentDataPath, "server"); }
	}

	static string LoginTokenFile
	{
		get { return Path.Combine(Application.persistentDataPath, "localstorage.txt"); }
	}

	static string ServerFile(params string[] parts)
	{
		string path = Path.Combine(ServerFolder, Path.Combine(parts));
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		return path;
	}

	static string ReadOrNull(string path)
	{
		return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
	}

	// Logs in with this device's stored login id, making one on the first login.
	public void Init()
	{
		string id = ReadOrNull(LoginTokenFile);
		if (string.IsNullOrEmpty(id))
			id = Guid.NewGuid().ToString();
		Init(id);
	}

	public void Init(string uuid)
	{
		loginId = null;
		accountId = null;
		if (string.IsNullOrEmpty(Settings.GameKey) || string.IsNullOrEmpty(uuid))
		{
			if (OnLoginFailed != null)
				OnLoginFailed(new ClientError(ClientErrorCode.InvalidParameters, "A game key and a login id are needed to log in."));
			return;
		}

		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(LoginTokenFile, uuid);
		string loginFile = ServerFile("logins", uuid + ".txt");
		string account = ReadOrNull(loginFile);
		if (string.IsNullOrEmpty(account))
		{
			account = uuid;
			File.WriteAllText(loginFile, account);
		}
		loginId = uuid;
		accountId = account;
		if (OnLoginSuccessful != null)
			OnLoginSuccessful(uuid);
	}

	public bool getLoggedIn()
	{
		return accountId != null;
	}

	public string getUUID()
	{
		return loginId;
	}

	public string getServerUUID()
	{
		return accountId;
	}

	public string getSaveHash()
	{
		return saveHash;
	}

	public void SaveGameData(object data)
	{
		if (accountId == null)
		{
			if (OnSaveFailed != null)
				OnSaveFailed(NotLoggedIn());
			return;
		}

		string text = JsonConvert.SerializeObject(data);
		File.WriteAllText(ServerFile("accounts", accountId, "save.json"), text);
		File.WriteAllText(ServerFile("accounts", accountId, "savedby.txt"), loginId);
		saveHash = HashOf(text);
		if (OnSaveSuccess != null)
			OnSaveSuccess();
	}

	// Gives the account's save back; mod is true when another login (device) saved it.
	public void LoadGameData()
	{
		if (accountId == null)
		{
			if (OnGameDataLoadFail != null)
				OnGameDataLoadFail(NotLoggedIn());
			return;
		}

		string path = ServerFile("accounts", accountId, "save.json");
		if (!File.Exists(path))
		{
			if (OnGameDataLoadFail != null)
				OnGameDataLoadFail(new ClientError(ClientErrorCode.ResourceNotFound, "No game data saved for this account."));
			return;
		}

		string text = File.ReadAllText(path);
		string savedBy = ReadOrNull(ServerFile("accounts", accountId, "savedby.txt"));
		saveHash = HashOf(text);
		if (OnGameDataLoaded != null)
			OnGameDataLoaded(text, savedBy != loginId);
	}

	public void GetServerTime()
	{
		if (OnServerTimeRecieved != null)
			OnServerTimeRecieved(DateTime.UtcNow);
	}

	public void GetServerVersion()
	{
		if (OnServerVersionRecieved != null)
			OnServerVersionRecieved(Settings.GameVersion);
	}

	// Links a Facebook user to the account. When that user is already linked to another account,
	// this login moves to that account, and bNewData says whether it has a save.
	public void UpdateFacebookAccountInformation(string facebookId, string accessToken, string firstName, string lastName)
	{
		if (accountId == null)
		{
			if (OnFacebookAccountLinkFailed != null)
				OnFacebookAccountLinkFailed(NotLoggedIn());
			return;
		}
		if (string.IsNullOrEmpty(facebookId) || string.IsNullOrEmpty(accessToken))
		{
			if (OnFacebookAccountLinkFailed != null)
				OnFacebookAccountLinkFailed(new ClientError(ClientErrorCode.InvalidParameters, "A Facebook id and access token are needed to link."));
			return;
		}

		string linkFile = ServerFile("facebook", facebookId + ".txt");
		string linked = ReadOrNull(linkFile);
		bool newData = false;
		if (string.IsNullOrEmpty(linked))
		{
			File.WriteAllText(linkFile, accountId);
		}
		else if (linked != accountId)
		{
			accountId = linked;
			File.WriteAllText(ServerFile("logins", loginId + ".txt"), accountId);
			newData = File.Exists(ServerFile("accounts", accountId, "save.json"));
		}
		File.WriteAllText(ServerFile("accounts", accountId, "facebook.txt"), facebookId + "\n" + firstName + "\n" + lastName);

		if (OnFacebookAccountLinked != null)
			OnFacebookAccountLinked(newData);
	}

	static ClientError NotLoggedIn()
	{
		return new ClientError(ClientErrorCode.NotAuthenticated, "Not logged in.");
	}

	static string HashOf(string text)
	{
		using (SHA256 sha = SHA256.Create())
		{
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
			return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
		}
	}
}

namespace Veltalia.SocialApi
{
	public class SocialApiSettings
	{
		public string GameKey;
		public string GameVersion;
		public string Server;
	}

	public enum ClientErrorCode
	{
		ResourceNotFound,
		NotAuthenticated,
		InvalidParameters
	}

	public class ClientError
	{
		public ClientErrorCode ErrorCode;
		public string ErrorMessage;

		public ClientError(ClientErrorCode errorCode, string errorMessage)
		{
			ErrorCode = errorCode;
			ErrorMessage = errorMessage;
		}
	}
}
