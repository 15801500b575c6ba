// Stands in for the Endless2DTerrain asset's TerrainDisplayer: no terrain is generated (the host's
// play scene lays its own ground); it only holds the PrefabManager whose Pool tracks spawned prefabs.
using UnityEngine;

namespace Endless2DTerrain
{
	public class TerrainDisplayer : MonoBehaviour
	{
		public PrefabManager PrefabManager { get; set; } = new PrefabManager();
	}

	public class PrefabManager
	{
		public PrefabPool Pool { get; set; } = new PrefabPool();
	}
}
