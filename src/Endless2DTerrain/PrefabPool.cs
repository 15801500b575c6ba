/*
 * Recycles spawned terrain objects instead of destroying them. Add reuses the first inactive entry
 * of the requested type, or instantiates a new object and stores it in Prefabs, then places it and
 * marks it spawned. Remove hides an object and frees its entry for the next Add of that type. Add
 * and Remove never delete entries, so the list grows to the most objects of one type active at
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Endless2DTerrain
{
    public class PrefabPool
    {
        public PrefabPool() {
            this.Prefabs = new List<PrefabQueue>();
        }

        /// <summary>
        /// One pooled object with its type key and flags; IsSpawned decides whether Add may hand it
        /// out again.
        /// </summary>
        public class PrefabQueue
        {
            public GameObject Prefab { get; set; }
            public string PrefabType { get; set; }
            public bool IsSpawned { get; set; }
            public bool FreeToPutCoins { get; set; }
            public bool ForceNotOverlapping { get; set; }
            public bool IsParabola { get; set; }
        }

        public List<PrefabQueue> Prefabs { get; set; }

        public GameObject Add(GameObject prefabToClone, Vector3 position, float angle, string type, bool matchGroundAngle, bool forceNotOverlapping, bool IsParabola)
        {
            // Matching is by the type string alone, not by the source prefab, so each type string
            // should map to one prefab.
            PrefabQueue existingPrefab = Prefabs.Where(t => t.PrefabType == type && t.IsSpawned == false).FirstOrDefault();
            if( existingPrefab == null )
            {
                existingPrefab = new PrefabQueue();
                var instantiatedPrefab = Object.Instantiate(prefabToClone, position, new Quaternion());
                // Copying the source name drops the suffix Instantiate adds, which lets the name
                // check below match.
                instantiatedPrefab.name = prefabToClone.name;
                // Rotation is only set for a nonzero angle with matchGroundAngle on.
                if (angle != 0.0f && matchGroundAngle)
                {
                    instantiatedPrefab.transform.localEulerAngles = new Vector3(0, 0, angle);
                }
                existingPrefab.PrefabType = type;
                existingPrefab.Prefab = instantiatedPrefab;
                existingPrefab.IsSpawned = true;
                existingPrefab.FreeToPutCoins = true;
                existingPrefab.IsParabola = IsParabola;
                existingPrefab.ForceNotOverlapping = forceNotOverlapping;

                if (existingPrefab.Prefab.name == "pref_Nut") {
                    existingPrefab.Prefab.GetComponent<CoinPickup>().activeNuts(true);
                }

                Prefabs.Add(existingPrefab);
            }
            else
            {
                existingPrefab.Prefab.transform.position = position;
                if (angle != 0.0f && matchGroundAngle)
                {
                    existingPrefab.Prefab.transform.localEulerAngles = new Vector3(0, 0, angle);
                }
                existingPrefab.IsSpawned = true;
                existingPrefab.FreeToPutCoins = true;
                existingPrefab.IsParabola = IsParabola;
                existingPrefab.ForceNotOverlapping = forceNotOverlapping;

                // A reused object was deactivated by Remove, so it must be shown again here.
                existingPrefab.Prefab.SetActive(true);

                if (existingPrefab.Prefab.name == "pref_Nut") {
                    existingPrefab.Prefab.GetComponent<CoinPickup>().activeNuts(true);
                }
            }
            return existingPrefab.Prefab;
        }

        public void Remove(GameObject prefab)
        {
            // Lookup is by object reference, so the argument should be an object that Add
            // returned.
            PrefabQueue existingPrefab = Prefabs.Where(p => p.Prefab == prefab).FirstOrDefault();
            existingPrefab.IsSpawned = false;
            existingPrefab.Prefab.SetActive(false);
        }
    }
}
