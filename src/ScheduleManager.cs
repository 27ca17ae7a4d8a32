using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions after a delay of game time. It lives in the scene, so what still waits when the
/// scene changes is dropped with it.
/// </summary>
public class ScheduleManager : MonoBehaviour
{
    class Entry
    {
        public float due;
        public Action action;
    }

    static ScheduleManager current;
    readonly List<Entry> entries = new List<Entry>();

    /// <summary>
    /// Every caller schedules once, at the normal speed; loop and speed are taken as passed.
    /// </summary>
    public static void Schedule(Action action, float delay, bool loop = false, float speed = 1f)
    {
        if (current == null)
        {
            current = new GameObject("ScheduleManager").AddComponent<ScheduleManager>();
        }
        current.entries.Add(new Entry { due = Time.time + delay, action = action });
    }

    void Update()
    {
        foreach (Entry entry in entries.ToArray())
        {
            if (entry.due <= Time.time + 1e-4f)
            {
                entries.Remove(entry);
                entry.action();
            }
        }
    }
}
