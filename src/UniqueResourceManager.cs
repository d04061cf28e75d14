/*
 * Gives random resource names from configured Resources folders without repeating any until every
 * name in that folder has been given out. Names are read once on awake; the unused list for each
 * folder starts empty and is refilled from the full name list whenever it runs out, including on
 * the first request.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniqueResourceManager : SingletonMonoBehaviour<UniqueResourceManager> {
    /// <summary>
    /// Each folder must be listed once, since LoadAllNames adds it with Dictionary.Add, which
    /// throws on a repeated key.
    /// </summary>
    public string[] resourceFolders;

    Dictionary<string, string[]> resourceNames = new Dictionary<string, string[]>();

    Dictionary<string, List<string>> unusedResources = new Dictionary<string, List<string>>();

    protected override void OnAwake()
    {
        foreach (string folder in resourceFolders)
        {
            LoadAllNames(folder);
        }
    }

    void RebuildList(string folder)
    {
        unusedResources[folder] = new List<string>(resourceNames[folder]);
    }

    /// <summary>
    /// The folder must be one from resourceFolders, otherwise the dictionary lookup throws. With
    /// three names, the first three calls return each one once, and the fourth refills the list and
    /// starts again.
    /// </summary>
    public string GetRandomResourceName(string fromFolder) // return the name so you can Resources.Load yourself
    {
        if (unusedResources[fromFolder].Count <= 0)
        {
            RebuildList(fromFolder);
        }

        var list = unusedResources[fromFolder];
        int index = Random.Range(0, list.Count);
        var name = list[index];
        list.Remove(name);
        // Returned as a "folder/name" path so it can be passed straight to Resources.Load.
        return (fromFolder + "/" + name);
    }

    public T GetRandomResource<T>(string fromFolder) where T : Object
    {
        var name = GetRandomResourceName(fromFolder);
        return Resources.Load<T>(name);
    }

    void LoadAllNames(string inFolder)
    {
        // Loads every asset in the folder just to read the names; only the names are kept.
        var resources = Resources.LoadAll<Object>(inFolder);

        string[] names = new string[resources.Length];

        for (int i = 0; i < resources.Length; i++)
        {
            names[i] = resources[i].name;
        }

        resourceNames.Add(inFolder, names);
        unusedResources.Add(inFolder, new List<string>());
    }
}
