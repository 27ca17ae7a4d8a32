using UnityEngine;

/// <summary>
/// The rehearsal: the competition brings it in at the start and puts it away when it ends.
/// </summary>
public class Rehearse : MonoBehaviour
{
}
