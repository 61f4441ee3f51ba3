using UnityEngine;

public partial class FNews {
	public NewsData data;
	public TextMesh txt;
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
	Url, Store, Notification, Product, Timeline, GameItem
}
