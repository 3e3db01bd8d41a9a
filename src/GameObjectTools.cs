/*
 * Searches depth-first for a component: first the root, then each child subtree in order,
 * returning the first match or null. Because it calls GetComponent at every level, inactive
 * children are searched too.
 */
using UnityEngine;

public static class GameObjectTools
{
	public static TType GetComponentInChildren<TType>(GameObject objRoot) where TType : Component
	{
        TType results = objRoot.GetComponent<TType>();
		
		if (null == results)
		{
			Transform trans = objRoot.transform;
			int count = trans.childCount;
			for (int index = 0; index < count; ++index)
			{
				results = GameObjectTools.GetComponentInChildren<TType>(trans.GetChild(index).gameObject);
				if (null != results)
					break;  // early out 
			}
		}
		
		return results;
	}
}
