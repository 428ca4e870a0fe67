using UnityEngine;

namespace EpicToonFX {
public class ETFXSpriteBouncer : MonoBehaviour {
	
	public float scaleAmount = 1.1f; // Amount that the sprite will bounce up and down
	public float scaleDuration = 1.0f; // Duration of the bounce
	
	private Vector3 startScale;
	private float scaleTimer;
	
	void Start() {
		startScale = transform.localScale; // Get scale of sprite
		
		// If scale of sprite is not 1, reduce the base y scale by the scale amount
		if (startScale.y != 1f) {
			// Dividing by scaleAmount makes the fully grown sprite land back on its authored y
			// scale: y 2 with scaleAmount 1.1 starts near 1.82 and grows to 2.
			float newYScale = startScale.y / scaleAmount;
			startScale = new Vector3(startScale.x,newYScale,startScale.z);
		}
	}

	/// <summary>
	/// After scaleDuration the lerp holds at the top, and PingPong keeps adding 0 to 0.1 on y.
	/// scaleDuration must be above zero.
	/// </summary>
	void Update () {
		// Increment time since starting
		scaleTimer += Time.deltaTime;

		// Create a timer to scale up the sprite
		float scalePercent = Mathf.Clamp01(scaleTimer / scaleDuration);
		// Calculate bounce variable to add/subtract from base scale
		float bounceFactor = Mathf.Lerp(startScale.y, startScale.y * scaleAmount, scalePercent) + Mathf.PingPong(scaleTimer / scaleDuration, 0.1f);
		// Calculate new scale based on bounce variable added/subtracted from base scale
		Vector3 newScale = new Vector3(startScale.x, bounceFactor, startScale.z);
		
		// Apply new scale
		transform.localScale = newScale;
			
	}
}
}
