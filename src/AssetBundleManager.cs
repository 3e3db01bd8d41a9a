/*
 * Keeps asset bundles by name. readAssetBundleFromFile loads one from a folder and stores it,
 * getAssetBundle looks it up, and Unload unloads it and forgets it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class AssetBundleManager {
	private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

	public static AssetBundle getAssetBundle(string name)
	{
		AssetBundle bundle;
		// Gives null when no bundle of that name has been read.
		bundles.TryGetValue(name, out bundle);
		return bundle;
	}

	public static void Unload(string name, bool unloadAllLoadedObjects)
	{
		AssetBundle bundle;
		if (bundles.TryGetValue(name, out bundle))
			bundle.Unload(unloadAllLoadedObjects);
		// The name is forgotten even when no bundle was stored under it.
		bundles.Remove(name);
	}

	public static IEnumerator readAssetBundleFromFile(string name, string path)
	{
		string file = Path.Combine(path, name);
		AssetBundle bundle = AssetBundle.LoadFromFile(file);
		if (bundle != null)
			bundles[name] = bundle;
		else
			GlitchDebug.Log("AssetBundleManager: cannot read asset bundle " + file, "warning");
		// The coroutine ends in its first step, because LoadFromFile does not wait across frames.
		yield break;
	}
}
