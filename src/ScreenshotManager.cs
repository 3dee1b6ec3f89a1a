/*
 * Saves screen captures and PNG bytes under Application.persistentDataPath, and on Android waits
 * until a native static call reports the image added to the gallery. Public methods only start
 * coroutines, which write or capture the file, wait or poll, and then raise
 * ScreenshotFinishedSaving or ImageFinishedSaving with the path when callback is true. Those
 * events are invoked without a null check, so a subscriber must exist before any call with
 * callback set. Delays use Wait, which counts real time and keeps running when Time.timeScale is
 * zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ValnoNor;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenshotManager : AbstractService
{
    /// <summary>
    /// Kept in PlayerPrefs, reads 0 until first set, and rises by one on each SaveCoroutine run.
    /// </summary>
    public int ScreenShotNumber
    {
        get
        {
            return PlayerPrefs.GetInt("screenShotNumber");
        }
        set
        {
            PlayerPrefs.SetInt("screenShotNumber", value);
        }
    }
    public event Action<string> ScreenshotFinishedSaving;
    public event Action<string> ImageFinishedSaving;

    public override void Setup()
    {

    }

    public void RequestAccessToCameraRoll()
    {
        if (!Application.isEditor)
        {

        }
    }


    /// <summary>
    /// Reads synchronously, throwing if the file is missing, and calls back before returning.
    /// </summary>
    public void LoadScreenShot(string fileName, Action<Texture2D> callback)
    {
        fileName = Application.persistentDataPath + "/" + fileName;
        var fileData = File.ReadAllBytes(fileName);
        var tex = new Texture2D(Screen.width, Screen.height);
        tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
        callback(tex);
    }


    public void SaveScreenshotToPhotoGallery(string fileName, string albumName = "MyScreenshots", bool callback = false)
    {
        StartCoroutine(SaveCoroutine(fileName, albumName, callback));
    }

    /// <summary>
    /// On Android the capture goes into an album subfolder, created beforehand, and the native call
    /// is retried every half second of real time until it returns true.
    /// </summary>
    IEnumerator SaveCoroutine(string fileName, string albumName = "MyScreenshots", bool callback = false)
    {

        bool photoSaved = false;
        string screenshotFilename;
        ScreenShotNumber++;
        screenshotFilename = fileName + ".png";


        var path = Application.persistentDataPath + "/" + screenshotFilename;
        if (Application.platform == RuntimePlatform.Android)
        {
            string androidPath = Path.Combine(albumName, screenshotFilename);
            path = Path.Combine(Application.persistentDataPath, androidPath);


            string pathonly = Path.GetDirectoryName(path);
            Directory.CreateDirectory(pathonly);

            // The relative name is written under persistentDataPath, so the capture lands at path.
            Application.CaptureScreenshot(androidPath);

            AndroidJavaClass obj = new AndroidJavaClass("com.ryanwebb.androidscreenshot.MainActivity");

            while (photoSaved == false)
            {
                photoSaved = obj.CallStatic<bool>("addImageToGallery", path);
                yield return StartCoroutine(Wait(0.5f));
            }
        }
        else
        {
            // iOS writes a relative name into persistentDataPath; elsewhere it is taken from the
            // working folder, so the full path is given. The capture is written at the end of the
            // frame or later, so the event waits for the file.
            Application.CaptureScreenshot(Application.platform == RuntimePlatform.IPhonePlayer ? screenshotFilename : path);
            while (!File.Exists(path))
            {
                yield return null;
            }
        }

        if (callback) {
            ScreenshotFinishedSaving(path);
        }

    }

    public void SaveScreenAreaToPhotoGallery(Rect area, string fileName, string albumName = "MyScreenshots", bool callback = false)
    {
        StartCoroutine(TakeRenderTextureScreenShotCoroutine(area, fileName, albumName, callback));
    }

    /// <summary>
    /// Renders the main camera once into a screen-sized render texture and copies area into a
    /// texture of area's size, starting at (0, 0).
    /// </summary>
    IEnumerator TakeRenderTextureScreenShotCoroutine(Rect area, string fileName, string albumName = "MyScreenshots", bool callback = false)
    {
        yield return new WaitForEndOfFrame();

        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        Camera.main.targetTexture = rt;
        Texture2D screenShot = new Texture2D((int)area.width, (int)area.height, TextureFormat.RGB24, false);
        screenShot.name = "SCREENSHOT TEXTURE";
        Camera.main.Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(area, 0, 0);
        screenShot.Apply();

        // Restores the camera and active render texture so later frames draw to the screen.
        Camera.main.targetTexture = null;
        RenderTexture.active = null;
        UnityEngine.Object.Destroy(rt);
        rt = null;
        byte[] bytes = screenShot.EncodeToPNG();

        // StartCoroutine runs SaveExisting up to its first yield immediately, so the bytes are
        // written before the texture is destroyed.
        StartCoroutine(SaveExisting(bytes, fileName, callback));

        UnityEngine.Object.Destroy(screenShot);
        screenShot = null;
        bytes = null;
    }

 

      public void SaveImageToPhotoGallery(byte[] bytes, string fileName, bool callback = false) {
          StartCoroutine(SaveExisting(bytes, fileName, callback));
      }

    /// <summary>
    /// Writes the PNG, passes its path to SB_AndroidNative.SaveImage, and then waits one frame
    /// before raising the event.
    /// </summary>
    public IEnumerator SaveExisting(byte[] bytes, string fileName, bool callback = false)
    {

        bool photoSaved = false;

        Debug.Log("Save existing file to gallery " + fileName);
        string path = Application.persistentDataPath + "/" + fileName + ".png";

        File.WriteAllBytes(path, bytes);

        SB_AndroidNative.SaveImage(path);

        yield return new WaitForEndOfFrame();

        if (callback) {
            ImageFinishedSaving(path);
        }

    }

    public void CopyImageToGallery(string path, bool callback = false) {
        StartCoroutine(CopyExistingImageToGalleryCoroutine(path, callback));
    }

    /// <summary>
    /// Only Android polls the native call; other platforms wait one frame.
    /// </summary>
    public IEnumerator CopyExistingImageToGalleryCoroutine(string path, bool callback = false) {

        bool photoSaved = false;
      
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass obj = new AndroidJavaClass("com.ryanwebb.androidscreenshot.MainActivity");
            while (photoSaved == false)
            {
                photoSaved = obj.CallStatic<bool>("addImageToGallery", path);
                yield return StartCoroutine(Wait(0.5f));
            }
        }
        
        yield return new WaitForEndOfFrame();

        if (callback) {
            ImageFinishedSaving(path);
        }

    }

    public void SaveImageToDisk(byte[] bytes, string fileName, bool callback = false)
    {
        StartCoroutine(SaveExistingNoGallery(bytes, fileName, callback));
    }

    public IEnumerator SaveExistingNoGallery(byte[] bytes, string fileName, bool callback = false)
    {

        bool photoSaved = false;

        string path = Application.persistentDataPath + "/" + fileName + ".png";

        // Android writes the file and gives the gallery a moment; every other platform writes it
        // at once.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass obj = new AndroidJavaClass("com.ryanwebb.androidscreenshot.MainActivity");
            File.WriteAllBytes(path, bytes);
            while (photoSaved == false)
            {
                yield return StartCoroutine(Wait(0.1f));
                photoSaved = true;
            }
        }
        else
        {
            File.WriteAllBytes(path, bytes);
        }

        if (callback) {
            ImageFinishedSaving(path);
        }
    }

    /// <summary>
    /// Raises no event, whatever callback says.
    /// </summary>
    public void SaveImageToDisk(string fileName, bool callback = false)
    {
        Debug.Log("Saving screenshot to :: " + Application.persistentDataPath + "/" + fileName + ".png");
        Application.CaptureScreenshot(fileName + ".png");
    }
    /// <summary>
    /// Yields each frame until delay seconds of real time have passed.
    /// </summary>
    public IEnumerator Wait(float delay)
    {
        float pauseTarget = Time.realtimeSinceStartup + delay;

        while (Time.realtimeSinceStartup < pauseTarget)
        {
            yield return null;
        }
    }


}
