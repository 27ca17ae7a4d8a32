using UnityEngine;

/// <summary>
/// Knows which module (makeup, graffiti, competition) the player is in; the module's own sounds
/// are found under its name.
/// </summary>
public class ModuleManager
{
    public static readonly ModuleManager Instance = new ModuleManager();

    public string module = "common";

    /// <summary>
    /// Only the competition passes false for flag; it enters its module all the same.
    /// </summary>
    public void EnterModule(string name, bool flag = true)
    {
        module = name;
        Debug.Log("EnterModule: " + name);
    }
}
