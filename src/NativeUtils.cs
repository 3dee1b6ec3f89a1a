/*
 * Wraps Android native calls and Unity webcam queries behind callback-style methods for
 * permissions, camera-roll and PDF saving, native popups and a loading spinner. Permission checks
 * answer synchronously: in the editor they call the complete callback at once, otherwise they ask
 * SB_AndroidNative and call one of the two callbacks. Saves, popups and PDF copies are
 * asynchronous. They store their callbacks in two shared fields and pass this object's name and a
 * method name to the native side. The native reply later arrives as a "true" or "false" string at
 * HandlePopupCallback or PDFSaved. The fields hold one pending pair, so starting another save,
 * popup or PDF copy before a reply replaces the callbacks that reply will run.
 */
using System;
using UnityEngine;
using ValnoNor;
using static ValnoNor.Services;

public class NativeUtils : AbstractService
{
    /// <summary>
    /// Set by the save, popup and PDF methods and read by the reply handlers; null until one of
    /// those methods runs.
    /// </summary>
    private Action _completeCallback;
    private Action _failCallback;
    
    public override void Setup()
    {

    }

    // Permissions
    public void HasCameraRollAccess(Action completeCallback, Action failCallback)
    {
        if (completeCallback == null) throw new ArgumentNullException("complete callback");

        // In the editor the native layer is never queried and access counts as granted.
        if (Application.isEditor)
        {
            completeCallback();
            return;
        }

        if (SB_AndroidNative.HasCameraRollAccess())
        {
            completeCallback();
        }
        else
        {
            failCallback();
        }
    }

    /// <summary>
    /// Same editor shortcut, native check and callbacks as HasCameraRollAccess.
    /// </summary>
    public void HasCameraRollAccessAndRequest(Action completeCallback, Action failCallback)
    {
        if (completeCallback == null) throw new ArgumentNullException("complete callback");

        if (Application.isEditor)
        {
            completeCallback();
            return;
        }

        if (SB_AndroidNative.HasCameraRollAccess())
        {
            completeCallback();
        }
        else
        {
            failCallback();
        }
    }

    public void SaveExistingToCameraRoll(string fileName, string mimeType, Action completeCallback, Action failCallback)
    {
        SaveExistingToCameraRoll(fileName, mimeType, string.Empty, completeCallback, failCallback);
    }

    public void SaveExistingToCameraRoll(string fileName, string mimeType, string albumName, Action completeCallback, Action failCallback)
    {
        // A null byte array means the file already exists at fileName (in the album's folder when
        // one is named), so nothing is written before the native save.
        SaveToCameraRoll(null, fileName, mimeType, albumName, completeCallback, failCallback);
    }

    public void SaveToCameraRoll(byte[] byteArray, string fileName, string mimeType, Action completeCallback, Action failCallback)
    {
        SaveToCameraRoll(byteArray, fileName, mimeType, string.Empty, completeCallback, failCallback);
    }

    /// <summary>
    /// albumName must not be null, since its Length is read; the shorter overloads pass
    /// string.Empty. Without an album, path is fileName exactly as given.
    /// </summary>
    public void SaveToCameraRoll(byte[] byteArray, string fileName, string mimeType, string albumName, Action completeCallback, Action failCallback)
    {
        _completeCallback = completeCallback;
        _failCallback = failCallback;

       
        string path = fileName;
        string temp = path;

        // Example: albumName "Photos" and fileName "a.png" give PersistentDataPath +
        // "/Photos/a.png", and the Photos folder is created if it is absent.
        if (albumName.Length > 0)
        {
            temp = System.IO.Path.Combine(albumName, fileName);
            path = System.IO.Path.Combine(PersistentDataPath, temp);

            string directory = System.IO.Path.GetDirectoryName(path);
            System.IO.Directory.CreateDirectory(directory);
        }

        // Bytes are written only when given, replacing any file at path; the Existing overloads
        // pass null so the file already on disk is used.
        if (byteArray != null)
        {
            System.IO.File.WriteAllBytes(path, byteArray);
        }

     
        // The native side reports back by calling HandlePopupCallback on the GameObject with this
        // name, which runs the stored callbacks.
        SB_AndroidNative.SaveToCameraRoll(gameObject.name, "HandlePopupCallback", path, mimeType);
    }

    /// <summary>
    /// Any value other than exactly "true" runs the fail callback.
    /// </summary>
    public void HandleNativeCallback(string allowed)
    {
        if (allowed == "true")
        {
            _completeCallback();
        }
        else
        {
            _failCallback();
        }
    }

    /// <summary>
    /// Camera counterpart of HasCameraRollAccess, with the same editor shortcut and callback rules.
    /// </summary>
    public void HasCameraAccess(Action completeCallback, Action failCallback)
    {
        if (completeCallback == null) throw new ArgumentNullException("complete callback");

        if (Application.isEditor)
        {
            completeCallback();
            return;
        }

        if (SB_AndroidNative.HasCameraAccess())
        {
            completeCallback();
        }
        else
        {
            failCallback();
        }
    }

    public void HasCameraAccessAndRequest(Action completeCallback, Action failCallback)
    {
        if (completeCallback == null) throw new ArgumentNullException("complete callback");

        if (Application.isEditor)
        {
            completeCallback();
            return;
        }

        if (SB_AndroidNative.HasCameraAccess())
        {
            completeCallback();
        }
        else
        {
            failCallback();
        }
    }

    public void RequestCameraAccess()
    {
        SB_AndroidNative.RequestCameraAccess();
    }

    public void RequestCameraRollAccess()
    {
        SB_AndroidNative.RequestCameraRollAccess();
    }

    // Camera Device Stuff
    public bool HasFrontFacingCamera()
    {
        // Stops at the first front-facing device; returns false when no devices are listed.
        WebCamDevice[] devices = WebCamTexture.devices;
        foreach (WebCamDevice device in devices)
        {
            if (device.isFrontFacing)
            {
                return true;
            }
        }
        return false;
    }

    public int TotalCameras()
    {
        WebCamDevice[] devices = WebCamTexture.devices;
        // Counts every listed device, front-facing or not.
        return devices.Length;
    }

    public string GetFrontCameraName()
    {
        WebCamDevice[] devices = WebCamTexture.devices;
        foreach (WebCamDevice device in devices)
        {
            if (device.isFrontFacing)
            {
                return device.name;
            }
        }
        // An empty name means no front-facing device was found.
        return string.Empty;
    }

    // POPUP
    public void ShowNativePopup(Strings title, Strings body, Strings ok, Strings cancel, Action completeCallback, Action failCallback)
    {
        // Each text is looked up through Services.CMS.GetText before it reaches the native popup,
        // whose answer arrives at HandlePopupCallback.
        _completeCallback = completeCallback;
        _failCallback = failCallback;

        SB_AndroidNative.ShowNativePopup(gameObject.name, "HandlePopupCallback", Services.CMS.GetText(title), Services.CMS.GetText(body), Services.CMS.GetText(ok), Services.CMS.GetText(cancel));
    }

    public void ShowNativePopup(Strings body, Strings ok, Action completeCallback)
    {
        // Only the complete callback is replaced; _failCallback keeps whatever an earlier request
        // stored. An empty title is passed and no cancel text.
        _completeCallback = completeCallback;
        SB_AndroidNative.ShowNativePopup(gameObject.name, "HandlePopupCallback", string.Empty, Services.CMS.GetText(body), Services.CMS.GetText(ok));
    }

    public void ShowNativePopup(Strings body, Strings ok, Strings cancel, Action completeCallback, Action failCallback)
    {
        _completeCallback = completeCallback;
        _failCallback = failCallback;

        // Same as the titled overload, but with an empty title.
        SB_AndroidNative.ShowNativePopup(gameObject.name, "HandlePopupCallback", string.Empty, Services.CMS.GetText(body), Services.CMS.GetText(ok), Services.CMS.GetText(cancel));
    }

    /// <summary>
    /// Only the exact strings "true" and "false" act; anything else, or a null stored callback,
    /// does nothing.
    /// </summary>
    public void HandlePopupCallback(string callback)
    {
        if (callback == "true" && _completeCallback != null)
        {
            _completeCallback();
        }

        if (callback == "false" && _failCallback != null)
        {
            _failCallback();
        }
    }

    public void SavePDF(string path, string fileNameWithExtension, Action completeCallback, Action failCallback)
    {
        _completeCallback = completeCallback;
        _failCallback = failCallback;
        // The source is path and file name joined with "/", fileNameWithExtension is passed again
        // as the target name, and the reply arrives at PDFSaved.
        SB_AndroidNative.CopyFileToDownloads(gameObject.name, "PDFSaved", path + "/" + fileNameWithExtension, fileNameWithExtension);
    }

    /// <summary>
    /// Same reply rule as HandlePopupCallback: only "true" or "false" runs a stored, non-null
    /// callback.
    /// </summary>
    public void PDFSaved(string response)
    {
        if (response == "true" && _completeCallback != null)
        {
            _completeCallback();
        }

        if (response == "false" && _failCallback != null)
        {
            _failCallback();
        }
    }

    public void ShowLoadingSpinner()
    {
        SB_AndroidNative.ShowLoadingSpinner();
    }

    public void HideLoadingSpinner()
    {
        SB_AndroidNative.HideLoadingSpinner();
    }
    /// <summary>
    /// Recomputed on every read, with two native directory queries and up to two file checks. The
    /// first directory holding /assets/xml/en/default_pack.xml wins, internal before external;
    /// otherwise Application.persistentDataPath is returned.
    /// </summary>
    public string PersistentDataPath
    {
        get
        {

            string persistentDataPath = Application.persistentDataPath;
            string iDir = SB_AndroidNative.GetInternalFilesDir();
            string xDir = SB_AndroidNative.GetExternalFilesDir();
            string path = "/assets/xml/en/default_pack.xml";

            string iFullPath = iDir + path;
            string xFullPath = xDir + path;
            if (System.IO.File.Exists(iFullPath))
            {
                Debug.Log("1 ** Found default_pack.xml in android internal dir: " + iFullPath);
                persistentDataPath = iDir;
            }
            else if (System.IO.File.Exists(xFullPath))
            {
                Debug.Log("2 ** Found default_pack.xml in android external dir: " + xFullPath);
                persistentDataPath = xDir;
            }
            else
            {
                Debug.Log("** Did not find default_pack.xml in internal or external dirs. Using Application.persistentDataPath: " + Application.persistentDataPath);
                persistentDataPath = Application.persistentDataPath;
            }

            return persistentDataPath;
        }
    }




}
