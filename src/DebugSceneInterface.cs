/*
 * Debug scene contract: a use flag, version info, and an update that reports through a callback.
 */
using System;
using UnityEngine;

public interface DebugSceneInterface
{
    bool isUse { get; set; }
    bool hasNewVersion { get; }
    string currentVersion { get; }
    void UpdateNode(Action<bool> callback);


}
