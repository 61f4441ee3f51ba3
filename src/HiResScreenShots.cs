/*
 * Saves PNG screenshots of a set width and height into finalPath. TakeScreenshot renders this
 * object's camera into a temporary render texture, copies the pixels into a Texture2D and writes
 * the encoded bytes to the file that ScreenShotName gives. SimpleScreenshot instead layers every
 * active camera into one render texture before reading and saving it. Both free their textures
 * before the file is written.
 */
using UnityEngine;
using System;

public class HiResScreenShots : MonoBehaviour
{
    public int resWidth = 2550; 
    public int resHeight = 3300;
	
	public int renderTextureDepth=24;
	public int simpleScreenshotSuperSize=4;
    private bool takeHiResShot = false;
	
	public string finalPath; 
	public string nameSuffix;
	
	public TextureFormat targetTextureFormat;
	public RenderTextureFormat renderTextureFormat;

    /// <summary>
    /// Builds the path from the folder, the size, the local time to the second and the suffix:
    /// finalPath "Shots", 2550x3300 and suffix "a" give
    /// "Shots/screen_2550x3300_&lt;time&gt;_a.png".
    /// </summary>
    public string ScreenShotName(int width, int height) {
        return string.Format("{0}/screen_{1}x{2}_{3}_{4}.png", finalPath,width,height,System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"),nameSuffix);
    }

    public void TakeHiResShot(){
    	takeHiResShot = true;
    }
	
    [ContextMenu("Take Screenshot")]
    public void TakeScreenshot() {
	        // Renders once on demand: the camera draws into rt, rt is made active so ReadPixels
	        // can read it, and then both links are cleared so later frames render normally.
	        RenderTexture rt = new RenderTexture(resWidth, resHeight, renderTextureDepth, renderTextureFormat);

	        camera.targetTexture = rt;
	        Texture2D screenShot = new Texture2D(resWidth, resHeight, targetTextureFormat, false);
	        camera.Render();
	        RenderTexture.active = rt;
	        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
	        camera.targetTexture = null;
	        RenderTexture.active = null;
	        // The render texture is destroyed right after reading, the Texture2D once encoded.
	        DestroyImmediate(rt);
	        byte[] bytes = screenShot.EncodeToPNG();
	        Destroy(screenShot);
	        string filename = ScreenShotName(resWidth, resHeight);
	        System.IO.File.WriteAllBytes(filename, bytes);
	        Debug.Log(string.Format("Took screenshot to: {0}", filename));
        takeHiResShot = false;
    }

	 public void SimpleScreenshot(){
	 	SimpleScreenshot_co();
	 }
	 
	 public void SimpleScreenshot_co() {
		    Texture2D image = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
		    RenderTexture targetTexture = new RenderTexture(image.width, image.height, 24);
		    
		    // Cameras render into the same texture in the order Camera.allCameras lists them, so
		    // later cameras draw over earlier ones.
		    foreach (Camera c in Camera.allCameras) {
		        RenderTexture previousTarget = c.targetTexture;
		        c.targetTexture = targetTexture;
		        c.Render();
		        // Puts back each camera's own target so the capture does not change its normal
		        // rendering.
		        c.targetTexture = previousTarget;
		    }
		    // RenderTexture.active points at targetTexture for the read only, and targetTexture is
		    // destroyed after it.
		    RenderTexture.active = targetTexture;
		    image.ReadPixels(new Rect(0, 0, image.width, image.height), 0, 0);
		    RenderTexture.active = null;
		    Destroy(targetTexture);
		    image.Apply();
		    byte[] bytes = image.EncodeToPNG();
		    Destroy(image);
		    string filename = ScreenShotName(resWidth, resHeight);
		    System.IO.File.WriteAllBytes(filename, bytes);
	 }
	 

}
