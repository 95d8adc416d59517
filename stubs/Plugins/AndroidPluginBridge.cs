// Stand-in for the Android plug-in bridge. There is no device here: the list of installed
// packages is empty unless something sets it.
using System.Collections.Generic;
using UnityEngine;

public class AndroidPluginBridge : MonoBehaviour
{
    public static readonly List<string> InstalledPackages = new List<string>();

    public bool IsAppInstalled(string packageName)
    {
        return InstalledPackages.Contains(packageName);
    }
}
