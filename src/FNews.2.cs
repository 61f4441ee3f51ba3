using UnityEngine;

[System.Serializable]
public class FNews {
	public NewsData data;
	public TextMesh txt;

	public FNews (FNewsType _type, string _txt, string _txt2, int _nID, int _ord, string _imageUserPath, FNewsLinkType _linkType, string _linkUserPath, string _store, string _game, string _version, string _androidPath, string _iOSPath)
	{
		data = new NewsData ();
		data.type = _type;
		data.txt = _txt;
		data.txt2 = _txt2;
		data.ord = _ord;
		data.newsID = _nID;
		data.iOSDirectoryPath = _iOSPath;
		data.androidDirectoryPath = _androidPath;
		data.imageUserDirectoryPath = _imageUserPath;
		data.gameLinkType = _linkType;
		data.gameLinkUserDirectoryPath = _linkUserPath;
		data.storeLink = _store;
		data.gameName = _game;
		data.version = _version;
	}
	/// <summary>
	/// Writes the same attributes ParseNewsInfo reads; values are inserted without XML escaping.
	/// </summary>
	public override string ToString ()
	{
		string retString = "<n i=\"" + data.newsID + "\" o=\"" + data.ord + "\" t=\"" + data.txt + "\" tn=\"" + ((int)data.type) + "\" tl=\"" + ((int)data.gameLinkType) + "\" gm=\"" + data.gameName + "\" s=\"" + data.storeLink + "\" vh=\"" + data.version + "\" iu=\"" + data.imageUserDirectoryPath + "\" xu=\"" + data.gameLinkUserDirectoryPath + "\" lip=\"" + data.iOSDirectoryPath + "\" bt=\"" + data.androidDirectoryPath + "\">" + data.txt2 + "</n>";
		return retString;
	}
}
[System.Serializable]
public class NewsData {
	public FNewsType type;
	public string txt;
	public string txt2;
	public int ord;
	public int newsID;

	/// <summary>
	/// Null unless a constructor or parser sets it; news built by the parser always has empty
	/// strings instead.
	/// </summary>
	public string iOSDirectoryPath = null; //type == store, opens url of the app, type == user, opens userdefined file ie platform specific folder
	public string androidDirectoryPath = null; //type == store, opens url of the app, type == user, opens userdefined file ie platform specific folder

	public string imageUserDirectoryPath = null; //type == store, default store picture, type == user, user defined file

	public FNewsLinkType gameLinkType = FNewsLinkType.Url; //store, open store url, user, open next specific link or directory path, some other type like game restart etc
	public string gameLinkUserDirectoryPath = null; //type == store, opens url of the app, type == user, opens userdefined file ie platform specific url

	public string storeLink = null; // not default type, in fact upper variables make that type possible
	public string version = null; //if something other than default, use this to check that news is related to some claimed game version
	public string gameName = null; //of the possible targeted game by this news
	public NewsData ()
	{ 
	}
}

/// <summary>
/// Stored as an int in the tn attribute, so reordering these members changes how saved and served
/// news is read.
/// </summary>
public enum FNewsType{
	Text, Video, DirectoryServerPicture, DirectoryServerPictureAndText
}
/// <summary>
/// Stored as an int in the tl attribute; the member order must match the numbers the server sends.
/// </summary>
public enum FNewsLinkType{
	Url, Store, Notification, Product, Timeline
}
