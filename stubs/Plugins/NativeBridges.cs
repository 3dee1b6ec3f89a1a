// Stand-ins for the native device and store plug-ins (SB_AndroidNative, iPhoneSpeaker,
// AppstoreHandler). Access answers come from the Engine's settings; gallery and download saves
// copy the file into a folder of the persistent path; a native popup waits until the host
// answers it (Engine.AnswerPopup) and the answer goes back by SendMessage to the object and method
// the caller named; the store only records and logs what was opened.
using System;
using System.IO;
using UnityEngine;

public static class SB_AndroidNative
{
    private static string popupObject;
    private static string popupMethod;

    internal static void Reset() { popupObject = popupMethod = null; }

    internal static bool Answer(bool ok)
    {
        if (popupObject == null) return false;
        string target = popupObject, method = popupMethod;
        popupObject = popupMethod = null;
        Debug.Log("[native] popup answered " + (ok ? "ok" : "cancel"));
        Reply(target, method, ok);
        return true;
    }

    private static void Reply(string gameObjectName, string method, bool ok)
    {
        GameObject go = GameObject.Find(gameObjectName);
        if (go == null) Debug.LogError("[native] no object " + gameObjectName + " to answer");
        else go.SendMessage(method, ok ? "true" : "false");
    }

    /// <summary>Copies a file into a folder of the persistent path; false when it is missing.</summary>
    internal static bool CopyInto(string folder, string source, string fileName)
    {
        if (!File.Exists(source)) return false;
        string dir = Path.Combine(Application.persistentDataPath, folder);
        Directory.CreateDirectory(dir);
        File.Copy(source, Path.Combine(dir, fileName), true);
        Debug.Log("[native] saved " + fileName + " to " + folder);
        return true;
    }

    public static bool HasCameraRollAccess() { return Engine.CameraRollAccess; }
    public static bool HasCameraAccess() { return Engine.CameraAccess; }
    public static void RequestCameraAccess() { Debug.Log("[native] camera access requested"); }
    public static void RequestCameraRollAccess() { Debug.Log("[native] camera roll access requested"); }

    public static void SaveToCameraRoll(string gameObjectName, string method, string path, string mimeType)
    {
        Reply(gameObjectName, method, HasCameraRollAccess() && CopyInto("Gallery", path, Path.GetFileName(path)));
    }

    public static void SaveImage(string path) { CopyInto("Gallery", path, Path.GetFileName(path)); }

    public static void CopyFileToDownloads(string gameObjectName, string method, string source, string fileName)
    {
        Reply(gameObjectName, method, CopyInto("Downloads", source, fileName));
    }

    public static void ShowNativePopup(string gameObjectName, string method, string title, string body, string ok, string cancel = null)
    {
        popupObject = gameObjectName;
        popupMethod = method;
        Debug.Log("[native] popup: " + title + " | " + body + " [" + ok + (cancel == null ? "" : " | " + cancel) + "]");
    }

    public static void ShowLoadingSpinner() { Debug.Log("[native] spinner shown"); }
    public static void HideLoadingSpinner() { Debug.Log("[native] spinner hidden"); }
    public static string GetInternalFilesDir() { return Path.Combine(Application.persistentDataPath, "files"); }
    public static string GetExternalFilesDir() { return Path.Combine(Application.persistentDataPath, "external-files"); }
}

public static class iPhoneSpeaker
{
    public static void ForceToSpeaker() { Debug.Log("[device] audio forced to the speaker"); }
}

public sealed class AppstoreHandler
{
    public static readonly AppstoreHandler instance = new AppstoreHandler();

    /// <summary>Takes the game's store entry (its ToString names the app); records it.</summary>
    public void openAppInStore(object appData)
    {
        Engine.OpenedUrls.Add("store: " + appData);
        Debug.Log("[store] open in store " + appData);
    }
}
