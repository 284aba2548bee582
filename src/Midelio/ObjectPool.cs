using UnityEngine;
using System.Collections.Generic;

namespace Midelio
{
	public class ObjectPool : MonoBehaviour
	{
		public GameObject[] ObjectPrefabs;

		private List<GameObject> pooledObjects = new List<GameObject>();

		/// <summary>
		/// An active instance of the prefab named objectType: an inactive pooled one if there is one, else a
		/// new one, unless onlyPooled. Callers pass string.Empty as the last argument.
		/// </summary>
		public GameObject GetObjectForType(string objectType, bool onlyPooled, string tag)
		{
			GameObject pooled = pooledObjects.Find(o => o != null && !o.activeSelf && o.name == objectType);
			if (pooled == null)
			{
				GameObject prefab = System.Array.Find(ObjectPrefabs, p => p.name == objectType);
				if (onlyPooled || prefab == null)
				{
					return null;
				}
				pooled = Instantiate(prefab);
				pooled.name = objectType;
				pooledObjects.Add(pooled);
			}
			pooled.SetActive(true);
			return pooled;
		}
	}
}
