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
    /// The competition enters without statistics; the others pass nothing for it.
    /// </summary>
    public void EnterModule(string name, bool statistics = true)
    {
        module = name;
        Debug.Log("EnterModule: " + name);
    }
}
