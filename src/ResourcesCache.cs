/*
 * Loads each effect from Resources/Effects once, caches it by name and returns a fresh copy on
 * every call; EffectsRecycling puts an effect at the local origin of a parent and activates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesCache : MonoSingleton<ResourcesCache>
{
    private Dictionary<string, Object> assets = new Dictionary<string, Object>();

    public static ResourcesCache Get()
    {
        return Instance;
    }

    public T GetEffects<T>(string name) where T : Object
    {
        Object asset;
        if (!assets.TryGetValue(name, out asset))
        {
            asset = Resources.Load<T>("Effects/" + name);
            assets.Add(name, asset);
        }
        return Instantiate((T)asset);
    }

    public void EffectsRecycling(GameObject effect, Transform parent)
    {
        effect.transform.SetParent(parent);
        effect.transform.localPosition = Vector3.zero;
        effect.SetActive(true);
    }
}
