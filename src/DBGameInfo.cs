using UnityEngine;

using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Holds all data downloaded from game info service as string values.
/// </summary>
[System.Serializable]
public class DBGameInfo
{
	/// <summary>
	/// Every value is stored as the raw string from the XML; the typed getters convert it on each
	/// call.
	/// </summary>
	public Dictionary<string, string> info;

	/// <summary>
	/// Starts empty so the first parse with any version text counts as an update.
	/// </summary>
	public string Version = string.Empty;

	public DBGameInfo()
	{
		info = new Dictionary<string, string> ();
	}

	public bool HasInfo
	{
		get {
			return info != null && info.Count > 0;
		}
	}

	/// <summary>
	/// Checks that the game info data contains new version string and optionally stores the data.
	/// </summary>
	/// <returns>The result which points to situation of handling the data.</returns>
	/// <param name="data">The downloaded game info contents.</param>
	public FGameDB.DataParseResult TryParse (string data)
	{
		// Null or empty input is reported as an error and leaves the stored values and version
		// untouched.
		if (string.IsNullOrEmpty (data))
			return FGameDB.DataParseResult.Error;
		FGameDB.DataParseResult result = FGameDB.DataParseResult.Error;
		try
		{
			XmlDocument xmlDoc = new XmlDocument ();
			// Disabling the resolver keeps the parser from fetching external entities or DTDs
			// named in the data.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml (data);
			XmlNodeList objectNodes = xmlDoc.SelectNodes ("/r/v");
			if (objectNodes != null && objectNodes.Count > 0)
			{
				string newVersion = objectNodes [0].InnerText;
				// Only the first v element counts; a matching version skips the o elements
				// entirely, even if they differ.
				if (this.Version.CompareTo (newVersion) != 0)
				{
					objectNodes = xmlDoc.SelectNodes ("/r/o");
					foreach (XmlNode node in objectNodes)
					{
						// Entries with no attributes, no n name, or an empty body are skipped and
						// not treated as an error.
						if (node.Attributes.Count <= 0)
							continue;
						XmlNode nameNode = node.Attributes.GetNamedItem ("n");
						if (nameNode == null || nameNode.InnerText.Length <= 0 || node.InnerText.Length <= 0)
							continue;
						string name = nameNode.InnerText;
						string value = node.InnerText;
						// Merges rather than replaces: keys missing from the new data keep their
						// earlier values, and a repeated name keeps the last one.
						this.info [name] = value;
					}
					this.Version = newVersion;
					result = FGameDB.DataParseResult.DataUpdated;
				}
				else
				{
					result = FGameDB.DataParseResult.DataUnchanged;
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log ("[ERROR] " + this + ":TryParse() " + e.ToString ());
		}
		// A document with no /r/v element, or any exception, returns Error.
		return result;
	}

	/// <summary>
	/// Retrieves a string value from the downloaded game info service data.
	/// </summary>
	/// <returns>The value from the downloaded data with the specified name, or a default value.</returns>
	/// <param name="name">Name.</param>
	/// <param name="defaultValue">Default value.</param>
	public string GetString (string name, string defaultValue = null)
	{
		if (info.ContainsKey (name))
			return info [name];
		return defaultValue;
	}

	/// <summary>
	/// Retrieves an integer value from the downloaded game info service data.
	/// </summary>
	/// <returns>The integer.</returns>
	/// <param name="name">Name.</param>
	/// <param name="defaultValue">Default value.</param>
	public int GetInt (string name, int defaultValue = int.MaxValue)
	{
		int result = defaultValue;
		if (info.ContainsKey (name))
		{
			try
			{
				result = System.Convert.ToInt32 (info [name]);
			}
			catch {}
		}
		return result;
	}

	/// <summary>
	/// Retrieves a float value from the downloaded game info service data.
	/// </summary>
	/// <returns>The float.</returns>
	/// <param name="name">Name.</param>
	/// <param name="defaultValue">Default value.</param>
	public float GetFloat (string name, float defaultValue = float.MaxValue)
	{
		float result = defaultValue;
		if (info.ContainsKey (name))
		{
			try
			{
				// The server sends dot-decimal floats, so they parse the same under any locale.
				result = System.Convert.ToSingle (info [name], System.Globalization.CultureInfo.InvariantCulture);
			}
			catch {}
		}
		return result;
	}
}
