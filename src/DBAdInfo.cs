/*
 * Holds one ad's image URL, link URL and priority, and sorts ads by ascending priority.
 */
using UnityEngine;

[System.Serializable]
public class DBAdInfo : System.IComparable<DBAdInfo>
{
    public string imageURL;
    public string linkURL;
    public int priority;
	
	public DBAdInfo()
	{
		this.imageURL = string.Empty;
		this.linkURL = string.Empty;
		this.priority = -1;
	}
	
	public int CompareTo(DBAdInfo other)
	{
		// A null other ranks first.
		if (other == null)
			return 1;
		return this.priority.CompareTo(other.priority);
	}
}
