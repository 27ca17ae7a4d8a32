using System.IO;

/// <summary>
/// Resources paths of the game's sounds: common ones, or those of the module entered last.
/// </summary>
public class AudioPathManager
{
    public static readonly AudioPathManager Instance = new AudioPathManager();

    public string GetSoundPath(string name, bool common = false)
    {
        return Folder(common) + "sound/" + Path.GetFileNameWithoutExtension(name);
    }

    public string GetVoiceOverPath(string name, bool common = false)
    {
        return Folder(common) + "vo/" + Path.GetFileNameWithoutExtension(name);
    }

    public string GetBGMusicPath(string name, bool common = false)
    {
        return Folder(common) + "music/" + Path.GetFileNameWithoutExtension(name);
    }

    static string Folder(bool common)
    {
        return "Audio/" + (common ? "common" : ModuleManager.Instance.module) + "/";
    }
}
