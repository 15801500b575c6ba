/*
 * Scrolls five background layers by shifting each renderer's texture offset along x every frame by
 * its own speed scaled by Time.timeScale. Start caches the renderers and resets offsets, and
 * Update advances them.
 */
using UnityEngine;

public class MovementBackgrounds : MonoBehaviour
{
		public Transform background1;
		public float background1Speed;
		private float tilingXBackground1;
		private Renderer renderBackground1;
	
		public Transform background2;
		public float background2Speed;
		private float tilingXBackground2;
		private Renderer renderBackground2;
	
		public Transform background3;
		public float background3Speed;
		private float tilingXBackground3;
		private Renderer renderBackground3;

		public Transform background4;
		public float background4Speed;
		private float tilingXBackground4;
		private Renderer renderBackground4;
	
		public Transform background5;
		public float background5Speed;
		private float tilingXBackground5;
		private Renderer renderBackground5;

		void Start ()
		{
				// Reading renderer.material later gives each renderer its own material instance,
				// so other objects sharing the original material are not scrolled.
				renderBackground1 = background1.GetComponent<Renderer> ();
				tilingXBackground1 = 1.0f;
	
				renderBackground2 = background2.GetComponent<Renderer> ();
				tilingXBackground2 = 1.0f;
	
				renderBackground3 = background3.GetComponent<Renderer> ();
				tilingXBackground3 = 1.0f;

				renderBackground4 = background4.GetComponent<Renderer> ();
				tilingXBackground4 = 1.0f;

				renderBackground5 = background5.GetComponent<Renderer> ();
				tilingXBackground5 = 1.0f;
		}

		void Update ()
		{
				// The offset grows per rendered frame, not per second. A timeScale of 0 freezes
				// every layer, and the y offset stays fixed at 1.
				tilingXBackground1 += background1Speed * Time.timeScale;
				renderBackground1.material.mainTextureOffset = new Vector2 (tilingXBackground1, 1);
	
				tilingXBackground2 += background2Speed * Time.timeScale;
				renderBackground2.material.mainTextureOffset = new Vector2 (tilingXBackground2, 1);
	
				tilingXBackground3 += background3Speed * Time.timeScale;
				renderBackground3.material.mainTextureOffset = new Vector2 (tilingXBackground3, 1);

				tilingXBackground4 += background4Speed * Time.timeScale;
				renderBackground4.material.mainTextureOffset = new Vector2 (tilingXBackground4, 1);

				tilingXBackground5 += background5Speed * Time.timeScale;
				renderBackground5.material.mainTextureOffset = new Vector2 (tilingXBackground5, 1);
		}
}
