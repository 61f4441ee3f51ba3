using UnityEngine;
using System;
using System.Text.RegularExpressions;


/// <summary>
/// Provides utilities that can be used to identify and retrieve details about device on which the application has been installed on.
/// Requires an 'supported_devices' entry with all supported device names.
/// </summary>
public static class FAndroidDeviceRecognition
{
	/// <summary>
	/// Name of the supported devices list
	/// </summary>
	private const string kSupportedDeviceListResourceName = "supported_devices";
	
	/// <summary>
	/// Cache of determined market name
	/// </summary>
	private static string sCachedDeviceMarketName;


	// -------------------------------------------------------------------------
	// -------------------------------------------------------------------------
	/// <summary>
	/// Retrieves user facing name of the device on which the app is currently running on.
	/// Returns identified name (eg., Honeycomb tablet) if supported by device list; or device name if device name not identified from list.
	/// </summary>
	/// <param name="bRefreshCached">Flag: Recalculate cached name.</param>
	public static string GetDeviceMarketName(bool bRefreshCached = false) {
		// Failed lookups also cache the raw model, so later calls return it without reloading the
		// list. An empty result is never served from cache and is recomputed each call.
		if(!bRefreshCached && !string.IsNullOrEmpty(sCachedDeviceMarketName)) {
			return sCachedDeviceMarketName;
		}

		// Get the device marketing name
		bool bIsDebug = UnityEngine.Debug.isDebugBuild;
		
		string deviceModel = SystemInfo.deviceModel;
		string deviceName = SystemInfo.deviceName;
		DeviceType deviceType = SystemInfo.deviceType;
		
		// A model containing a space keeps only the text after the first space, trimmed. For
		// example, "Acme X100 " becomes "X100".
		int sp_ix = IndexOf(deviceModel, ' ', 0);
		
		if (sp_ix != -1) { // if a space is found in the deviceModel, (i.e. this is a marketing name)
			
			sp_ix++; // get the substring start point
			
			// create substring starting were the space was found to the end of the string
			deviceModel = deviceModel.Substring(sp_ix,deviceModel.Length-sp_ix);
			
			deviceModel = deviceModel.Trim(); // trim the output
		}
		
		// Logged only in debug builds.
		if (bIsDebug) UnityEngine.Debug.Log("GetDeviceMarketName: deviceModel: '" + deviceModel + "' deviceName: " + deviceName + " deviceType: " + deviceType);
		
		
		// Load supported devices database
		TextAsset asset = Resources.Load(kSupportedDeviceListResourceName) as TextAsset;

		#region Validate loaded resource
		
		// A missing list falls back to the model string, and that fallback is cached like a
		// success.
		if(asset == null)
		{
			// Log error
			UnityEngine.Debug.LogError("GetDeviceMarketName: Supported device list not found. (Did you place it under Resources folder with the name 'supported_devices'");

			// Cache that we failed
			sCachedDeviceMarketName = deviceModel;
			
			// return device model
			return deviceModel;
		}
		
		#endregion
		
		// The text is copied out before the asset is unloaded, so the parsing below does not
		// depend on the asset.
		string data = asset.text;
		
		var asset_weakRef = new WeakReference(asset);
		
		asset = null; // set the asset to null (releases the link to the target object)
		
		Resources.UnloadAsset(asset_weakRef.Target as UnityEngine.Object); // release the assets memory
		
		// find the row whose last field (the model) is the device model, not a longer model or name that contains it
		Match modelField = Regex.Match(data, "," + Regex.Escape(deviceModel) + "\r?$", RegexOptions.Multiline);
		int io_db = modelField.Success ? modelField.Index : -1;
		
		// Validate
		if (io_db < 0) {
			
			// Error - device was not found in supported devices list
			UnityEngine.Debug.LogError("GetDeviceMarketName: Device Model: " + deviceModel + " not in list.");
			
			// Cache that we failed
			sCachedDeviceMarketName = deviceModel;
			
			// return device model
			return deviceModel;
		}
		
		
		// get index of first instance of the crlf starting before the database index

		io_db = RIndexOf(data, '\n', io_db); // reverse find the \n

		// Validate
		if (io_db < 0) {
			
			// Error - Unable to parse resource file :/
			UnityEngine.Debug.LogError("GetDeviceMarketName: Error parsing device table: -1");
			
			// Cache that we failed
			sCachedDeviceMarketName = deviceModel;
			
			// return device model
			return deviceModel;
		}
		
		#region Look for 'market name'
		
		// Rows are read as "company,market name,...". This is the row's first character, one past
		// the '\n' before the match. A match on the first row has no preceding '\n' and takes the
		// -1 path above.
		int io_crlf = io_db + 1;


		// find index of the first ',' after the crlf
		io_db = IndexOf(data, ',', io_db); 

		// Validate
		if (io_db < 0) {
			
			// Error - Unable to parse resource file :/
			UnityEngine.Debug.LogError("GetDeviceMarketName: Error parsing device table: -2");
			
			// Cache that we failed
			sCachedDeviceMarketName = deviceModel;
			
			// return device model
			return deviceModel;
		}		
		
		// get the substring from the end of the returned index above. The substring will be the marketing company marketing nameName
		string companyName = data.Substring(io_crlf, io_db - io_crlf).Trim();
		
		#endregion
		
		
		#region Look for called 'Model Name'
		// Skip past the first comma so the next search finds the second one.
		io_db++; // go to the end of the first ','
		
		// find the second instance of ',' 
		int io_ds = IndexOf(data, ',', io_db); 
		
		// IndexOf returns either -1 or a value of at least io_db, so this only catches a missing
		// second comma.
		if (io_ds < io_db) {
			
			// Error - Unable to parse resource file :/
			UnityEngine.Debug.LogError("GetDeviceMarketName: Error parsing device table: -3");
			
			// Cache that we failed
			sCachedDeviceMarketName = deviceModel;
			
			// return device model
			return deviceModel;
		}
		
		
		// For the row "Acme,Tab 10,X100" the result is "Acme" + " " + "Tab 10", which gives "Acme
		// Tab 10".
		string marketingName = data.Substring(io_db,io_ds - io_db).Trim();
		
		
		// append marketing name to company name
		string output = companyName + " " + marketingName;
		
		#endregion

		// Cache output
		sCachedDeviceMarketName = output;
		
		// return final device vendor name + device market name
		return output;
	}
	
	
	/// <summary>
	/// Returns index of the first occurence of character <i>c</i> in string <i>s</i> starting from <i>startIndex</i>.
	/// Returns -1 if no such character exists, or index of the character if it does.
	/// </summary>
	/// <param name="s">String to search in</param>
	/// <param name="c">Character to look for</param>
	/// <param name="startIndex">Start searching from this index</param>
	private static int IndexOf (string s, char c, int startIndex) {
		// Returns -1 when startIndex is at or past the end, including for an empty string.
		int len = s.Length;
		
		// look for string, starting from startindex until the length of the string
		for (; startIndex < len; startIndex++) {
			if (s[startIndex] == c) // if the char is found, exit the for loop
				break;
		}
		
		// if the loop exited due to the end to the string being reached, set the index to -1
		if (startIndex >= len)
			startIndex = -1; // use -1 to indicate that a determiner wasn't found
		
		return startIndex;
	}
	
	/// <summary>
	/// Reverse search
	/// </summary>
	private static int RIndexOf (string s, char c, int startIndex) {
		// look for string, starting from startindex backwards to index 0
		for (; startIndex >= 0; startIndex--) {
			// startIndex must be below s.Length. The result is -1 when nothing is found, because
			// the loop stops after 0.
			if (s[startIndex] == c) // if the char is found, exit the for loop
				break;
		}
		
		return startIndex;
	}
}
