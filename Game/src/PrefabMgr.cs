using System.Collections.Generic;
using SelbeRix.Utils;
using UnityEngine;

/// <summary>
/// The item prefabs the scene holds, by name.
/// </summary>
public class PrefabMgr : MonoSingleton<PrefabMgr>
{
    public List<GameObject> itemPrefabs = new List<GameObject>();

    public GameObject loadItemPrefab(string name)
    {
        return itemPrefabs.Find(p => p.name == name);
    }
}
