using System;
using System.Collections.Generic;
using System.IO;
using OpenCVForUnity;
using UnityEngine;

/// <summary>
/// What the player chose in this run, which the show scenes replay, and where the game keeps its
/// files under Application.persistentDataPath.
/// </summary>
public class GameData
{
    public static GameData instance = new GameData();

    Dictionary<string, int> makeup = new Dictionary<string, int>();
    Dictionary<string, int> dressup = new Dictionary<string, int>();
    Dictionary<string, int> graffiti = new Dictionary<string, int>();

    public string hairStyle = string.Empty;
    /// <summary>
    /// Dance numbers 1 to 12, one for each clip a dancer plays in the competition.
    /// </summary>
    public List<int> danceList = new List<int> { 1, 2, 3, 4, 5, 6 };
    public string aerosolPath;
    public ItemType itemType;
    public ItemType subItemType;
    public Size frameSize = new Size(Screen.width, Screen.height);
    public bool star;
    public LevelupType levelupType;
    string videoName = string.Empty;

    /// <summary>
    /// The video is recorded at the screen's size.
    /// </summary>
    public Size videoFrameSize
    {
        get { return new Size(Screen.width, Screen.height); }
    }

    public Dictionary<string, int> GetMakeupData() { return makeup; }
    public void SetMakeup(string sortName, int index) { makeup[sortName] = index; }
    public Dictionary<string, int> GetDressupData() { return dressup; }
    public void SetDressup(string sortName, int index) { dressup[sortName] = index; }
    public Dictionary<string, int> GetGraffitiData() { return graffiti; }
    public void SetGraffiti(string sortName, int index) { graffiti[sortName] = index; }

    public void EnableStar() { star = true; }
    public void ResetStar() { star = false; }

    /// <summary>
    /// The frames of the video being recorded; the path ends with a separator.
    /// </summary>
    public string getVideoSaveDir() { return DataPath("video") + Path.DirectorySeparatorChar; }

    /// <summary>
    /// A numbered slot that keeps a saved video and its frames.
    /// </summary>
    public string getVideoSaveDir(int index) { return DataPath("video" + index) + Path.DirectorySeparatorChar; }

    public void generateVideoName() { videoName = "video_" + DateTime.Now.ToString("yyyyMMdd_HHmmss"); }
    public string getVideoName() { return videoName; }
    public string getOriVideoSavePath() { return getVideoSaveDir() + getVideoName() + ".avi"; }
    public string getPhotoSaveToSharePath() { return DataPath("share.png"); }
    public string getGraffitiSavePath() { return DataPath("graffiti.png"); }

    static string DataPath(string name)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        return Path.Combine(Application.persistentDataPath, name);
    }
}
