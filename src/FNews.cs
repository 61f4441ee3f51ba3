/*
 * Holds one news item: display text, image URL, link target fields, ordering data and the path of
 * a locally cached image. It can be built empty, from every field, or by splitting an
 * ampersand-delimited string. SaveImage writes a JPG copy of a texture under the persistent data
 * path, and DeleteImage removes it. ToString writes the fields as an XML-like element with the
 * main content as its body.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public partial class FNews
{
    // STUFF TO SHOW
    public FNewsType newsType;
    public string title;
    public string mainContent;
    public string imageUrl;
    public string buttonText;
    // LOGIC DATA
    public int id;
    public int order;
    //LINK STUFF
    public FNewsLinkType linkType;
    public string externalUrl;
    public string scenario;
    public string gameMode;
    public string vehicle;
    public string localImagePath;

    public FNews()
    {
        newsType = FNewsType.Text;
        title = string.Empty;
        mainContent = string.Empty;
        id = 0;
        order = 0;
        imageUrl = string.Empty;
        linkType = FNewsLinkType.GameItem;
        externalUrl = string.Empty;
        scenario = string.Empty;
        gameMode = string.Empty;
        vehicle = string.Empty;
        buttonText = string.Empty;
        localImagePath = string.Empty;
    }

    public FNews(FNewsType _newsType, string _title, string _mainContent, int _id, int _order, string _imageUrl, FNewsLinkType _linkType, string _externalUrl,
        string _scenario, string _gameMode, string _vehicle, string _buttonText, string _localImagePath)
    {
        newsType = _newsType;
        title = _title;
        mainContent = _mainContent;
        id = _id;
        order = _order;
        imageUrl = _imageUrl;
        linkType = _linkType;
        externalUrl = _externalUrl;
        scenario = _scenario;
        gameMode = _gameMode;
        vehicle = _vehicle;
        buttonText = _buttonText;
        localImagePath = _localImagePath;
    }

    public FNews(string fullS)
    {
        // Parts are read by position: 0 type, 1 title, 2 content, 3 id, 4 image URL, 6 link type,
        // 7 to 11 URL, scenario, game mode, vehicle and button text, 12 order and 13 local path;
        // index 5 is not read. Fewer than 14 parts throws, and a field containing '&' shifts every
        // later field.
        string[] spl = fullS.Split('&');
        if (spl != null)
        {
            newsType = (FNewsType)int.Parse(spl[0]);
            title = spl[1];
            mainContent = spl[2];
            id = int.Parse(spl[3]);
            imageUrl = spl[4];
            linkType = (FNewsLinkType)int.Parse(spl[6]);
            externalUrl = spl[7];
            scenario = spl[8];
            gameMode = spl[9];
            vehicle = spl[10];
            buttonText = spl[11];
            order = int.Parse(spl[12]);
            localImagePath = spl[13];
        }
    }

    public void SaveImage(Texture2D img)
    {
        byte[] bytes = img.EncodeToJPG();
        // The path comes from id: id 7 gives persistentDataPath plus "/NI_7", with no extension,
        // so items sharing an id write the same file.
        localImagePath = Application.persistentDataPath + "/NI_" + id;
        if (bytes != null)
        {
            File.WriteAllBytes(localImagePath, bytes);
        }
        else
        {
            localImagePath = string.Empty;
        }


    }

    public void DeleteImage()
    {
        if (!string.IsNullOrEmpty(localImagePath))
        {
            if (File.Exists(localImagePath))
            {
                File.Delete(localImagePath);
            }

            localImagePath = string.Empty;
        }
    }

    public override string ToString()
    {
        // Values are inserted as they are, and order appears under both the o and s attributes.
        return "<n i=\"" + id + "\" o=\"" + order + "\" t=\"" + title + "\" tn=\"" + ((int)newsType) + "\" s=\"" + order + "\" gm=\"" + gameMode + "\" vh=\"" + vehicle + "\" iu=\"" + 
            imageUrl + "\" tl=\"" + ((int)linkType) + "\" xu=\"" + externalUrl + "\" bt=\"" + buttonText + "\" lip=\"" + localImagePath + "\"> " + mainContent + " </n>";
    }
}
