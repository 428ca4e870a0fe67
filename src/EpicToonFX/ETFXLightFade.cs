/*
 * Fades the Light on the same GameObject linearly to zero over life seconds, then disables it,
 * destroys the Light component or leaves it alone, as onLifeEnd selects.
 */
using UnityEngine;

namespace EpicToonFX {
public class ETFXLightFade : MonoBehaviour {
	[Header("Seconds to dim the light")]
	public float life = 0.2f; // Seconds to dim the light
	public OnLifeEnd onLifeEnd = OnLifeEnd.Destroy;
	public enum OnLifeEnd{
		DoNothing,
		Disable,
		Destroy
	}
	
	private Light li;
	private float initIntensity;
	
	void Start () {
		li = GetComponent<Light>();
		if ( li != null ) {
			initIntensity = li.intensity;
		}
	}
	


	void Update () {

			if ( li != null ) {
				// Each frame removes the share deltaTime/life of the starting intensity; e.g. life
				// 0.2 and intensity 2 drop about 0.167 per frame at 60 fps.
				li.intensity -= initIntensity * (Time.deltaTime / life);
				if ( li.intensity <= 0f ) {
					switch ( onLifeEnd ){
					case OnLifeEnd.Disable:
						li.enabled = false;
						break;
					case OnLifeEnd.Destroy:
						// Removes only the Light component, not its GameObject.
						Destroy(li);
						break;					
					}
				}
			}
		
	}
}	
}
