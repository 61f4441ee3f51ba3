using UnityEngine;

public class GUIController : MonoBehaviour {


    public RectTransform mainGUITransform;
    public RectTransform rootPanel;
    protected float lastBannerSize;

    /// <summary>
    /// topOffset is in the root panel's local units. A positive value moves the top edge down.
    /// </summary>
    public virtual void ResizeRootForAds(float topOffset)
    {
        Vector2 newOffset = rootPanel.offsetMax;
        newOffset.y = -topOffset;
        rootPanel.offsetMax = newOffset;
    }

    public virtual void ResizeRootForAdsScreenNormalized(float heightFraction)
    {
        // heightFraction is a fraction of screen height. Example: 0.1 with a height of 1920 gives a 192-unit
        // offset.
        lastBannerSize = heightFraction * mainGUITransform.sizeDelta.y;
        ResizeRootForAds(lastBannerSize);
    }
}
