// Stand-in for the device's share and permission plug-in: logs each request and answers at once by SendMessage, granting everything.
using API;
using UnityEngine;

namespace Plugin_Ext
{
    public class PluginManager
    {
        public static PluginManager Instance { get; } = new PluginManager();
        public readonly SharePlugin sharePlugin = new SharePlugin();
        public readonly InternalSDK internalSDk = new InternalSDK();
        public System.Action<bool, string> OnPermissionAction;

        /// <summary>Always granted: calls OnPermissionAction(true, "granted") before returning.</summary>
        public void RequestPermission()
        {
            Debug.Log("share plug-in: RequestPermission, answering granted");
            OnPermissionAction?.Invoke(true, "granted");
        }
    }
}

namespace API
{
    public class SharePlugin
    {
        string gameObjectName;

        public void SetGameObjectNameForVideo(string name)
        {
            Debug.Log("share plug-in: SetGameObjectNameForVideo " + name);
            gameObjectName = name;
        }

        public void Avi2Mp4(string aviPath, string mp4Path)
        {
            Debug.Log("share plug-in: Avi2Mp4 " + aviPath + " -> " + mp4Path + " (no converter, no MP4 made)");
            Answer("ExecFFmpegBinaryFinish", "no converter: " + mp4Path + " not made");
        }

        public void SaveVideo(string path, string album)
        {
            Debug.Log("share plug-in: SaveVideo saved " + path + " into album " + album);
            Answer("OnSaveVideoSuccessed", path);
        }

        void Answer(string method, string message)
        {
            GameObject target = gameObjectName == null ? null : GameObject.Find(gameObjectName);
            if (target == null)
            {
                Debug.LogWarning("share plug-in: no GameObject named " + gameObjectName + " to answer " + method);
                return;
            }
            target.SendMessage(method, message);
        }
    }

    public class InternalSDK
    {
        public void popAlertDialog(string message)
        {
            Debug.Log("alert: " + message);
        }
    }
}
