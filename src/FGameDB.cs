using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// Downloads game info, ads and news per platform. Each is seeded from the bundled default,
/// overlaid by the cached file, then refreshed from the server.
/// </summary>
public class FGameDB : MonoBehaviour
{
	public enum Platform : int
	{
		IOs = 0,
		Standalone = 1,
		Android = 2,
		/// <summary>
		/// Default shares the value 0 with IOs, so both write to the same local subdirectory.
		/// </summary>
		Default = IOs
	}

	public const string script_gamedata_info = "gamedata_info.php";
	public const string script_gamedata_ad = "gamedata_ad.php";
	public const string script_gamedata_news = "gamedata_news.php";

	public const string LocalGameDataDirName = "gamedata";
	public const string LocalGameInfoFileName = "gameinfo.xml";
	public const string LocalAdInfoFileName = "adinfo.xml";
	public const string LocalNewsInfoFileName = "newsinfo.xml";

	public const string GAME_VERSION_STRING = "gamever";

	/// <summary>
	/// First instance to Awake becomes the shared one; later instances keep their own data but are
	/// not reachable through the static accessors.
	/// </summary>
	public static FGameDB sharedDB;

	public Platform GamePlatform = Platform.Default;
	public string GameIdentifier = string.Empty;
	public string GameVersion = "1.0";

	public bool fetchDataAtStart = true;
	
	public TextAsset defaultAdInfo;
	public TextAsset defaultGameInfo;
	public TextAsset defaultNewsInfo;

	public bool dontSaveDownloadedData = false;

	#region Network-related members

	public enum DataParseResult : int
	{
		DataUpdated = 0,
		DataUnchanged,
		Error
	}

	/// <summary>
	/// The script names and query strings below are appended directly, so this base must end with a
	/// slash.
	/// </summary>
	public static readonly string GAMEDATADB_SERVER_URL = Environment.GetEnvironmentVariable ("GAMEDATA_SERVER_URL") ?? "https://login.gameserver.example/gamedata/";
	public enum Error : int
	{
		Success = 0,
		ConnectionNotAvailable,
		Timeout,
		WWWError,
		ServerError,
		InconsistentServerData
	}

	/// <summary>
	/// Event that gets called when GameInfo has been changed.
	/// </summary>
	public static event Action onGameInfoUpdate;
	/// <summary>
	/// Event that gets called when game ad info has been changed.
	/// </summary>
	public static event Action onAdInfoUpdate;
	/// <summary>
	/// Event that gets called when game news list has been changed.
	/// </summary>
	public static event Action onNewsInfoUpdate;

	protected DBGameInfo m_GameInfo;
	protected string m_AdInfoVersion = string.Empty;
	protected List<DBAdInfo> m_AdInfo;

	/// <summary>
	/// Replaced as a whole on every news parse that contains at least one n element.
	/// </summary>
	public List<FNews> newsList = new List<FNews>();
	public int newsToDownload = 5;

	/// <summary>
	/// Error code of the most recent network operation.
	/// </summary>
	protected Error m_LastError = Error.Success;
	/// <summary>
	/// Error string of the most recent network operation.
	/// </summary>
	protected string m_LastWWWErrorDescription;

	/// <summary>
	/// True when we are downloading the game info.
	/// </summary>
	protected bool downloadingGameInfo = false;

	public bool NewGameVersionAvailable
	{
		get {
			// Compared as plain strings, so "1.0" and "1.00" count as different versions and any
			// server value other than GameVersion reports an update.
			return HasGameInfo && m_GameInfo.GetString (GAME_VERSION_STRING, GameVersion).CompareTo (GameVersion) != 0;
		}
	}

	public DBGameInfo GameInfo
	{
		get {
			return m_GameInfo;
		}
	}

	public bool HasGameInfo
	{
		get {
			return m_GameInfo != null && m_GameInfo.HasInfo;
		}
	}

	public List<DBAdInfo> AdInfo
	{
		get {
			return m_AdInfo;
		}
	}

	public bool HasAdInfo
	{
		get {
			return m_AdInfo != null && m_AdInfo.Count > 0;
		}
	}

	public string lastNewsDownloadTime = null;

	public DataParseResult latestNewsStatus;
	/// <summary>
	/// True when we are downloading the game news info.
	/// </summary>
	protected bool downloadingNewsInfo = false;
	public bool newsUpdated = false;

	/// <summary>
	/// True when we are downloading the game ad info.
	/// </summary>
	protected bool downloadingAdInfo = false;

	public Error LastError
	{
		get {
			return m_LastError;
		}
	}
	#endregion

	#region Static accessors

	/// <summary>
	/// Gets a string info value from game info data.
	/// </summary>
	/// <returns>The string value.</returns>
	/// <param name="name">Info name.</param>
	/// <param name="defaultValue">Default value.</param>
	public static string GetString (string name, string defaultValue = null)
	{
		if (sharedDB != null && sharedDB.HasGameInfo)
			return sharedDB.GameInfo.GetString (name, defaultValue);
		return defaultValue;
	}

	/// <summary>
	/// Gets an integer info value from game info data.
	/// </summary>
	/// <returns>The integer value.</returns>
	/// <param name="name">Info name.</param>
	/// <param name="defaultValue">Default value.</param>
	public static int GetInt (string name, int defaultValue = int.MaxValue)
	{
		if (sharedDB != null && sharedDB.HasGameInfo)
			return sharedDB.GameInfo.GetInt (name, defaultValue);
		return defaultValue;
	}

	/// <summary>
	/// Gets a float info value from game info data.
	/// </summary>
	/// <returns>The float value.</returns>
	/// <param name="name">Info name.</param>
	/// <param name="defaultValue">Default value.</param>
	public static float GetFloat (string name, float defaultValue = float.MaxValue)
	{
		if (sharedDB != null && sharedDB.HasGameInfo)
			return sharedDB.GameInfo.GetFloat (name, defaultValue);
		return defaultValue;
	}

	/// <summary>
	/// Gets game ad infos.
	/// </summary>
	/// <value>The ad info list.</value>
	public static List<DBAdInfo> AdInfoList
	{
		get {
			if (sharedDB != null && sharedDB.HasAdInfo)
				return sharedDB.AdInfo;
			// Returns a fresh empty list when nothing is loaded, so callers never get null, but
			// edits to it are not kept.
			return new List<DBAdInfo> ();
		}
	}

	#endregion

	#region Life-cycle

	/// <summary>
	/// Editor-only reset; names the game after the folder that holds Assets when no identifier has
	/// been set.
	/// </summary>
	void Reset ()
	{
		if (string.IsNullOrEmpty (this.GameIdentifier))
		{
			string rootDir = Directory.GetParent (Application.dataPath).Name;
			this.GameIdentifier = rootDir;
		}
	}

	void Awake ()
	{
		// Game info must exist before the loaders run, because ParseGameInfo dereferences it.
		if (m_GameInfo == null)
			m_GameInfo = new DBGameInfo ();

		if (sharedDB == null)
			sharedDB = this;

		// Default first, then cache: the cache only overrides the default when its version text
		// differs.
		LoadDefaultGameInfo ();
		LoadLocalGameInfo ();

		LoadDefaultAdInfo ();
		LoadLocalAdInfo ();

		LoadDefaultNewsInfo ();
		LoadLocalNewsInfo ();
	}

	void Start ()
	{
		if (this.fetchDataAtStart)
			FetchAll ();
	}

	void OnDestroy ()
	{
		if (sharedDB == this)
			sharedDB = null;
	}
	#endregion

	#region Client interface

	public void FetchAll ()
	{
		FetchGameInfo ();
		FetchAdInfo ();
		FetchNewsInfo ();
	}

	/// <summary>
	/// Downloads the game info from server and automatically updates related networking members for monitoring.
	/// </summary>
	public void FetchGameInfo ()
	{
		StartCoroutine (DownloadGameInfo ());
	}

	/// <summary>
	/// Downloads the game ad info from server and automatically updates related networking members for monitoring.
	/// </summary>
	public void FetchAdInfo ()
	{
		StartCoroutine (DownloadAdInfo ());
	}

	/// <summary>
	/// Downloads the game news info from server and automatically updates related networking members for monitoring.
	/// </summary>
	public void FetchNewsInfo ()
	{
		StartCoroutine (DownloadNewsInfo ());
	}

	#endregion

	#region Edit-time accessors

	/// <summary>
	/// Invokes the game info update event safely.
	/// </summary>
	public void GameInfoUpdateEvent ()
	{
		if (onGameInfoUpdate != null)
		{
			try
			{
				onGameInfoUpdate ();
			}
			catch (Exception e)
			{
				Debug.LogException (e);
			}
		}
	}

	/// <summary>
	/// Invokes the ad info update event safely.
	/// </summary>
	public void AdInfoUpdateEvent ()
	{
		if (onAdInfoUpdate != null)
		{
			try
			{
				onAdInfoUpdate ();
			}
			catch (Exception e)
			{
				Debug.LogException (e);
			}
		}
	}

	/// <summary>
	/// Invokes the news info update event safely.
	/// </summary>
	public void NewsInfoUpdateEvent ()
	{
		if (onNewsInfoUpdate != null)
		{
			try
			{
				onNewsInfoUpdate ();
			}
			catch (Exception e)
			{
				Debug.LogException (e);
			}
		}
	}

	#endregion

	#region Game info methods

	/// <summary>
	/// Returns the full directory path for local game data.
	/// </summary>
	/// <value>The full path to local game data directory.</value>
	public static string LocalGameDataDirectory
	{
		get {
			return string.Format ("{0}/{1}", Application.persistentDataPath, LocalGameDataDirName);
		}
	}

	/// <summary>
	/// URL for the game info web service.
	/// </summary>
	/// <value>The URL to game info web service, including version string and platform.</value>
	public string GameInfoURL (Platform gamePlatform)
	{
		return string.Format ("{0}{1}?g={2}&v={3}&p={4}", GAMEDATADB_SERVER_URL, script_gamedata_info, WWW.EscapeURL(this.GameIdentifier), WWW.EscapeURL(m_GameInfo.Version), (int)gamePlatform);
	}

	/// <summary>
	/// Path to the local game info data.
	/// </summary>
	/// <value>The local game info path.</value>
	public static string LocalGameInfoPath (Platform gamePlatform)
	{
		return string.Format ("{0}/{1}/{2}", LocalGameDataDirectory, (int)gamePlatform, LocalGameInfoFileName);
	}

	/// <summary>
	/// Begins server request for retrieving the game info data and stores it to a local file upon successful download.
	/// </summary>
	/// <returns>Coroutine reference.</returns>
	/// <param name="doneCallback">Invoked when done.</param>
	public IEnumerator DownloadGameInfo (Action<FGameDB> doneCallback = null)
	{
		// Only one game info download runs at a time; a later call waits a frame at a time until
		// the earlier one finishes.
		while (downloadingGameInfo)
			yield return null;
		downloadingGameInfo = true;

		// Captured before yielding so that a platform change during the download does not save the
		// data under the wrong folder.
		Platform downloadForPlatform = this.GamePlatform;
		// Reloading the default then the cache sets the version sent in the URL, which lets the
		// server answer with no change.
		LoadDefaultGameInfo ();
		LoadLocalGameInfo ();

		using (WWW www = Request (GameInfoURL(downloadForPlatform)))
		{
			yield return StartCoroutine (HandleRequest (www));
			// A null request from Request also ends here, because HandleRequest records
			// ConnectionNotAvailable.
			if (m_LastError == Error.Success)
			{
				DataParseResult parseResult = ParseGameInfo (www.text);

				if (parseResult == DataParseResult.Error)
					m_LastError = Error.InconsistentServerData;
				else if (parseResult == DataParseResult.DataUpdated)
				{
					// Only an updated parse is written to disk; unchanged or failed responses
					// leave the cached file as it was.
					SaveGameInfo (www.text, downloadForPlatform);
					// Listeners are only told when the platform is still the one downloaded for.
					if (this.GamePlatform == downloadForPlatform)
						GameInfoUpdateEvent ();
				}
			}
		}

		// Reset on every path that reaches the end, including failures, so waiting downloads can
		// continue.
		downloadingGameInfo = false;

		if (doneCallback != null)
			doneCallback (this);
	}

	/// <summary>
	/// Stores the game info data to local file.
	/// </summary>
	/// <param name="gameData">Game info data.</param>
	protected void SaveGameInfo (string gameData, Platform gamePlatform)
	{
		try
		{
			if (!this.dontSaveDownloadedData)
			{
				string localPath = LocalGameInfoPath (gamePlatform);
				Directory.CreateDirectory (Path.GetDirectoryName (localPath));
				File.WriteAllText (localPath, gameData);
			}
			else
				Debug.Log ("[" + Time.time + "] " + this + " would have saved game info to: " + LocalGameInfoPath (gamePlatform));
		}
		catch (Exception e)
		{
			Debug.LogException (e);
		}
	}

	/// <summary>
	/// Loads the downloaded game info data from a local file.
	/// </summary>
	protected bool LoadLocalGameInfo ()
	{
		string localPath = LocalGameInfoPath (GamePlatform);
		if (File.Exists(localPath))
		{
			string data = null;
			try
			{
				data = File.ReadAllText (localPath);
			}
			catch (Exception e)
			{
				Debug.LogException (e);
			}
			// An unreadable file leaves data null, which the parser reports as an error.
			if (ParseGameInfo (data) != DataParseResult.Error)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Loads game default info from the text asset specified in the inspector.
	/// </summary>
	protected bool LoadDefaultGameInfo()
	{
		if (defaultGameInfo != null)
		{
			return ParseGameInfo (this.defaultGameInfo.text) != DataParseResult.Error;
		}
		return false;
	}
	/// <summary>
	/// Processes the game info data received from the server. //<r><v></v><o n=""></o>...</r>
	/// </summary>
	/// <param name="gameData">Game Info Data</param>
	protected DataParseResult ParseGameInfo (string gameData)
	{
		return m_GameInfo.TryParse (gameData);
	}
	#endregion

	#region news methods

	/// <summary>
	/// URL for the game news info web service.
	/// </summary>
	/// <value>The URL to game news web service, including news count, timestamp and platform.</value>
	public string GameNewsURL (Platform gamePlatform)
	{
		string url;
		// The ts value sent back is whatever the last parsed news document held, so the server can
		// send only newer items.
		if (lastNewsDownloadTime != null)
			url = string.Format ("{0}{1}?g={2}&n={3}&ts={4}&p={5}", GAMEDATADB_SERVER_URL, script_gamedata_news, WWW.EscapeURL(this.GameIdentifier), newsToDownload, WWW.EscapeURL(lastNewsDownloadTime), (int)gamePlatform);
		else
			url = string.Format ("{0}{1}?g={2}&n={3}&p={4}", GAMEDATADB_SERVER_URL, script_gamedata_news, WWW.EscapeURL(this.GameIdentifier), newsToDownload, (int)gamePlatform);
		return url;
	}

	/// <summary>
	/// Path to the local game news info data.
	/// </summary>
	/// <value>The local game news info path.</value>
	public static string LocalNewsInfoPath (Platform gamePlatform)
	{
		return string.Format ("{0}/{1}/{2}", LocalGameDataDirectory, (int)gamePlatform, LocalNewsInfoFileName);
	}

	/// <summary>
	/// Begins server request for retrieving the game news data and stores it to a local file upon successful download.
	/// </summary>
	/// <returns>Coroutine reference.</returns>
	/// <param name="doneCallback">Invoked when done.</param>
	public IEnumerator DownloadNewsInfo (Action<FGameDB> doneCallback = null)
	{
		while (downloadingNewsInfo)
			yield return null;
		downloadingNewsInfo = true;

		// Reset at the start so callers polling these fields see this run's result only.
		newsUpdated = false;
		latestNewsStatus = DataParseResult.DataUnchanged;
		Platform downloadForPlatform = this.GamePlatform;
		LoadDefaultNewsInfo ();
		LoadLocalNewsInfo ();

		using (WWW www = Request (GameNewsURL(downloadForPlatform)))
		{
			yield return StartCoroutine (HandleRequest (www));
			if (m_LastError == Error.Success)
			{
				DataParseResult parseResult = ParseNewsInfo (www.text);

				if (parseResult == DataParseResult.Error)
					m_LastError = Error.InconsistentServerData;
				else if (parseResult == DataParseResult.DataUpdated)
				{
					newsUpdated = true;
					SaveNewsInfo (www.text, downloadForPlatform);
					if (this.GamePlatform == downloadForPlatform)
						NewsInfoUpdateEvent ();
				}
				// Only set after a successful request; a network failure leaves it at
				// DataUnchanged.
				latestNewsStatus = parseResult;
			}
		}

		downloadingNewsInfo = false;

		if (doneCallback != null)
			doneCallback (this);
	}
	/// <summary>
	/// Stores the game news data to local file.
	/// </summary>
	/// <param name="newsData">Game news data.</param>
	protected void SaveNewsInfo (string newsData, Platform gamePlatform)
	{
		try
		{
			if (!this.dontSaveDownloadedData)
			{
				string localPath = LocalNewsInfoPath (gamePlatform);
				Directory.CreateDirectory (Path.GetDirectoryName (localPath));
				File.WriteAllText (localPath, newsData);
			}
			else
				Debug.Log ("[" + Time.time + "] " + this + " would have saved ad info to: " + LocalNewsInfoPath (gamePlatform));
		}
		catch (Exception e)
		{
			Debug.LogException (e);
		}
	}
	/// <summary>
	/// Rebuilds the news document from memory in the same r/ts/n layout that ParseNewsInfo reads;
	/// this save ignores dontSaveDownloadedData.
	/// </summary>
	public void SaveNews ()
	{
		string newsData = string.Empty;
		if (lastNewsDownloadTime != null)
			newsData = "<ts>" + lastNewsDownloadTime + "</ts>";
		for (int i = 0; i < newsList.Count; i++)
		{
			// Field values are not escaped, so a quote or angle bracket in any text makes the
			// saved file unreadable as XML.
			newsData += newsList [i].ToString ();
		}
		newsData = "<r>" + newsData + "</r>";
		try
		{
			string localPath = LocalNewsInfoPath (GamePlatform);
			Directory.CreateDirectory (Path.GetDirectoryName (localPath));
			File.WriteAllText (localPath, newsData);
		}
		catch (Exception e)
		{
			Debug.LogException (e);
		}
	}
	/// <summary>
	/// Loads the downloaded game news info data from a local file.
	/// </summary>
	protected bool LoadLocalNewsInfo ()
	{
		string localPath = LocalNewsInfoPath (GamePlatform);
		if (File.Exists(localPath))
		{
			string data = null;
			try
			{
				data = File.ReadAllText (localPath);
			}
			catch (Exception e)
			{
				Debug.LogException (e);
			}
			if (ParseNewsInfo (data) != DataParseResult.Error)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Loads game default news info from the text asset specified in the inspector.
	/// </summary>
	protected bool LoadDefaultNewsInfo ()
	{
		if (defaultNewsInfo != null)
		{
			return ParseNewsInfo (this.defaultNewsInfo.text) != DataParseResult.Error;
		}
		return false;
	}
	/// <summary>
	/// Processes the game news data received from the server. //<r><ts></ts><n i="" o=""></n>...</r>
	/// </summary>
	/// <param name="newsData">Game News Data</param>
	protected DataParseResult ParseNewsInfo (string newsData)
	{
		if (string.IsNullOrEmpty (newsData))
			return DataParseResult.Error;
		DataParseResult result = DataParseResult.Error;
		try
		{
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml (newsData);
			XmlNodeList objectNodes = xmlDoc.SelectNodes ("/r/ts");
			if (objectNodes != null && objectNodes.Count > 0)
			{
				// A missing ts element clears the timestamp, so the next request asks for news
				// without one.
				lastNewsDownloadTime = objectNodes [0].InnerText;
			}
			else
			{
				lastNewsDownloadTime = null;
			}
			objectNodes = xmlDoc.SelectNodes ("/r/n");
			// A document with no n elements leaves the current list in place and reports
			// DataUnchanged.
			if (objectNodes != null && objectNodes.Count > 0)
			{
				if (newsList != null && newsList.Count > 0)
				{
					newsList.Clear ();
				}
				foreach (XmlNode node in objectNodes)
				{
					if (node.Attributes.Count <= 0)
						continue;
					XmlNode nameNode = node.Attributes.GetNamedItem ("i");
					if (nameNode == null || nameNode.InnerText.Length <= 0)
						continue;
					// A non-numeric i or o throws and aborts the whole parse with Error, possibly
					// after the list has already been cleared.
					int id = System.Convert.ToInt32 (nameNode.InnerText);
					nameNode = node.Attributes.GetNamedItem ("o");
					if (nameNode == null || nameNode.InnerText.Length <= 0)
						continue;
					int order = System.Convert.ToInt32 (nameNode.InnerText);
					nameNode = node.Attributes.GetNamedItem ("t");
					string title = (nameNode == null || nameNode.InnerText.Length <= 0) ? string.Empty : nameNode.InnerText;
					string mainContent = node.InnerText;
					FNewsType type = FNewsType.Text;
					nameNode = node.Attributes.GetNamedItem ("tn");
					if(nameNode != null && nameNode.InnerText.Length > 0)
					{
						// The number is cast without a range check, so out-of-range values produce
						// enum values with no name.
						type = (FNewsType)System.Convert.ToInt32 (nameNode.InnerText);
					}
					FNewsLinkType linkType = FNewsLinkType.Url;
					nameNode = node.Attributes.GetNamedItem ("tl");
					if(nameNode != null && nameNode.InnerText.Length > 0)
					{
						linkType = (FNewsLinkType)System.Convert.ToInt32 (nameNode.InnerText);
					}
					string scenario = string.Empty;
					nameNode = node.Attributes.GetNamedItem ("s");
					if(nameNode != null && nameNode.InnerText.Length > 0)
					{
						scenario = nameNode.InnerText;
					}
					string gameMode = string.Empty;
					nameNode = node.Attributes.GetNamedItem ("gm");
					if(nameNode != null && nameNode.InnerText.Length > 0)
					{
						gameMode = nameNode.InnerText;
					}
					string vehicle = string.Empty;
					nameNode = node.Attributes.GetNamedItem ("vh");
					if(nameNode != null && nameNode.InnerText.Length > 0)
					{
						vehicle = nameNode.InnerText;
					}
					string imageUrl = string.Empty;
					nameNode = node.Attributes.GetNamedItem ("iu");
					if(nameNode != null && nameNode.InnerText.Length > 0)
					{
						imageUrl = nameNode.InnerText;
					}
					string externalUrl = string.Empty;
					nameNode = node.Attributes.GetNamedItem ("xu");
					if(nameNode != null && nameNode.InnerText.Length > 0)
					{
						externalUrl = nameNode.InnerText;
					}
					string buttonText = string.Empty;
					nameNode = node.Attributes.GetNamedItem ("bt");
					if(nameNode != null && nameNode.InnerText.Length > 0)
					{
						buttonText = nameNode.InnerText;
					}
					string localImagePath = string.Empty;
					nameNode = node.Attributes.GetNamedItem ("lip");
					if(nameNode != null && nameNode.InnerText.Length > 0)
					{
						localImagePath = nameNode.InnerText;
					}
					FNews news = new FNews (type, title, mainContent, id, order, imageUrl, linkType, externalUrl, scenario, gameMode, vehicle, buttonText, localImagePath);
					newsList.Add (news);
				}
				result = DataParseResult.DataUpdated;
			}
			else
			{
				result = DataParseResult.DataUnchanged;
			}
		}
		catch (Exception e)
		{
			Debug.Log ("[ERROR] " + this + ":ParseAdInfo() " + e.ToString ());
		}
		return result;
	}
	#endregion


	#region ad methods
	/// <summary>
	/// URL for the game ad info web service.
	/// </summary>
	/// <value>The URL to game ad info web service, including version string and platform.</value>
	public string GameAdURL (Platform gamePlatform)
	{
		return string.Format ("{0}{1}?g={2}&v={3}&p={4}", GAMEDATADB_SERVER_URL, script_gamedata_ad, WWW.EscapeURL(this.GameIdentifier), WWW.EscapeURL(m_AdInfoVersion), (int)gamePlatform);
	}

	/// <summary>
	/// Path to the local game ad info data.
	/// </summary>
	/// <value>The local game ad info path.</value>
	public static string LocalAdInfoPath (Platform gamePlatform)
	{
		return string.Format ("{0}/{1}/{2}", LocalGameDataDirectory, (int)gamePlatform, LocalAdInfoFileName);
	}

	/// <summary>
	/// Begins server request for retrieving the game ad info data and stores it to a local file upon successful download.
	/// </summary>
	/// <returns>Coroutine reference.</returns>
	/// <param name="doneCallback">Invoked when done.</param>
	public IEnumerator DownloadAdInfo (Action<FGameDB> doneCallback = null)
	{
		while (downloadingAdInfo)
			yield return null;
		downloadingAdInfo = true;

		Platform downloadForPlatform = this.GamePlatform;
		LoadDefaultAdInfo ();
		LoadLocalAdInfo ();

		using (WWW www = Request (GameAdURL(downloadForPlatform)))
		{
			yield return StartCoroutine (HandleRequest (www));
			if (m_LastError == Error.Success)
			{
				DataParseResult parseResult = ParseAdInfo (www.text);

				if (parseResult == DataParseResult.Error)
					m_LastError = Error.InconsistentServerData;
				else if (parseResult == DataParseResult.DataUpdated)
				{
					SaveAdInfo (www.text, downloadForPlatform);
					if (this.GamePlatform == downloadForPlatform)
						AdInfoUpdateEvent ();
				}
			}
		}

		downloadingAdInfo = false;

		if (doneCallback != null)
			doneCallback (this);
	}

	/// <summary>
	/// Stores the game ad info data to local file.
	/// </summary>
	/// <param name="adData">Game ad info data.</param>
	protected void SaveAdInfo (string adData, Platform gamePlatform)
	{
		try
		{
			if (!this.dontSaveDownloadedData)
			{
				string localPath = LocalAdInfoPath (gamePlatform);
				Directory.CreateDirectory (Path.GetDirectoryName (localPath));
				File.WriteAllText (localPath, adData);
			}
			else
				Debug.Log ("[" + Time.time + "] " + this + " would have saved ad info to: " + LocalAdInfoPath(gamePlatform));
		}
		catch (Exception e)
		{
			Debug.LogException (e);
		}
	}

	/// <summary>
	/// Loads the downloaded game ad info data from a local file.
	/// </summary>
	protected bool LoadLocalAdInfo ()
	{
		string localPath = LocalAdInfoPath (GamePlatform);
		if (File.Exists(localPath))
		{
			string data = null;
			try
			{
				data = File.ReadAllText (localPath);
			}
			catch (Exception e)
			{
				Debug.LogException (e);
			}
			if (ParseAdInfo (data) != DataParseResult.Error)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Loads game default ad info from the text asset specified in the inspector.
	/// </summary>
	protected bool LoadDefaultAdInfo()
	{
		if (defaultAdInfo != null)
		{
			return ParseAdInfo (this.defaultAdInfo.text) != DataParseResult.Error;
		}
		return false;
	}

	/// <summary>
	/// Processes the ad info data received from the server.
	/// </summary>
	/// <param name="adData">Ad Info Data</param>
	protected DataParseResult ParseAdInfo (string adData)
	{
		if (string.IsNullOrEmpty (adData))
			return DataParseResult.Error;
		DataParseResult result = DataParseResult.Error;
		try
		{
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml (adData);
			XmlNodeList objectNodes = xmlDoc.SelectNodes ("/r/v");
			if (objectNodes != null && objectNodes.Count > 0)
			{
				string newVersion = objectNodes [0].InnerText;
				// Any difference in version text counts as new; there is no ordering between
				// versions.
				if (m_AdInfoVersion.CompareTo (newVersion) != 0)
				{
					List<DBAdInfo> newAdList = new List<DBAdInfo> ();
					objectNodes = xmlDoc.SelectNodes ("/r/a");
					foreach (XmlNode infoNode in objectNodes)
					{
						if (infoNode.Attributes.Count <= 0)
							continue;
						XmlNode imageNode = infoNode.Attributes.GetNamedItem ("i");
						XmlNode linkNode = infoNode.Attributes.GetNamedItem ("u");
						XmlNode priorityNode = infoNode.Attributes.GetNamedItem ("p");
						// Entries missing any of i, u or p, or with any of them empty, are
						// skipped.
						if (imageNode == null || linkNode == null || priorityNode == null)
							continue;
						if (imageNode.InnerText.Length <= 0 || linkNode.InnerText.Length <= 0 || priorityNode.InnerText.Length <= 0)
							continue;
						DBAdInfo newInfo = new DBAdInfo ();
						newInfo.imageURL = imageNode.InnerText;
						newInfo.linkURL = linkNode.InnerText;
						// A non-numeric priority throws and turns the whole parse into Error, but
						// only before the version has been stored.
						newInfo.priority = System.Convert.ToInt32 (priorityNode.InnerText);
						newAdList.Add (newInfo);
					}
					// The version is accepted even if no entry was valid, so the same version will
					// not be parsed again.
					m_AdInfoVersion = newVersion;
					// An empty result keeps the previous ad list rather than clearing it.
					if (newAdList.Count > 0)
					{
						// Clearing empties the old list in place, so callers holding a reference
						// from AdInfo see it go empty.
						if (m_AdInfo != null)
							m_AdInfo.Clear ();
						m_AdInfo = newAdList;
						m_AdInfo.Sort ();
					}
					result = DataParseResult.DataUpdated;
				}
				else
				{
					result = DataParseResult.DataUnchanged;
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log ("[ERROR] " + this + ":ParseAdInfo() " + e.ToString ());
		}
		return result;
	}
	#endregion

	#region Networking

	/// <summary>
	/// Request the specified URL and handles some possible errors.
	/// </summary>
	/// <param name="URL">URL to request.</param>
	/// <param name="postData">Contents for the post data.</param>
	public WWW Request (string URL, string postData = null)
	{
		// While ConnectionAvailable returns true this branch is never taken.
		if (!ConnectionAvailable)
		{
			this.m_LastError = Error.ConnectionNotAvailable;
			return null;
		}
		if (postData == null)
			return new WWW (URL);
		else
			return new WWW (URL, Encoding.ASCII.GetBytes (postData));
	}

	protected bool ConnectionAvailable
	{
		get {
			return true;
		}
	}

	/// <summary>
	/// Handles a WWW request for some basic error conditions.
	/// </summary>
	/// <param name="www">Www.</param>
	protected IEnumerator HandleRequest (WWW www)
	{
		if (www == null)
		{
			m_LastError = Error.ConnectionNotAvailable;
			yield break;
		}
		// Yielding the WWW resumes once the request finishes, so the Timeout branch below needs
		// isDone to be false after that.
		yield return www;
		if (!www.isDone)
			m_LastError = Error.Timeout;
		else if (!string.IsNullOrEmpty (www.error))
		{
			m_LastError = Error.WWWError;
			m_LastWWWErrorDescription = www.error;
			Debug.LogError (this + " WWW error: " + this.m_LastWWWErrorDescription + " URL: " + www.url);
		}
		else if (string.IsNullOrEmpty (www.text))
			m_LastError = Error.ServerError;
		else
			m_LastError = Error.Success;
    }
	#endregion

	#region Error handling

	/// <summary>
	/// Return a user-friendly error message for the latest web service error.
	/// </summary>
	/// <param name="error">Error.</param>
	public string ErrorDescription (Error error)
	{
		switch (error)
		{
		case Error.Success:
			return "Success";
		case Error.ConnectionNotAvailable:
			return "Internet not reachable";
		case Error.Timeout:
			return "Request timed out";
		case Error.WWWError:
			// Returns the text of the most recent WWW error, whichever request it came from.
			return this.m_LastWWWErrorDescription;
		case Error.ServerError:
			return "Remote server error";
		case Error.InconsistentServerData:
			return "Inconsistent server data.";
		}
		return "Unnown error (this is a bug)";
	}
	#endregion
}
