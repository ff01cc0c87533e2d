/*
 * Plays a sprite-sheet animation on a UITexture by moving its UV rectangle across a tileX by tileY
 * grid at framePerSec frames per second.
 */
using UnityEngine;

public class SpriteAnimator : MonoBehaviour {
	UITexture texture;
	public int tileX = 4;
	public int tileY = 4;
	public float timer;
	public int index;
	public float framePerSec = 1f;
	public bool animated = true;
	
	void Start () {
		texture = GetComponent<UITexture>();
	}
	
	void Update () {
		if (texture==null) return;
		if (animated==false) return;
		
		timer+=Time.deltaTime*framePerSec;
		
		// Whole frames accumulated in timer advance index, and the fraction carries over.
		if (timer>1f) {
			index+=(int)timer;
			timer-=(int)timer;
		}
		
		index = index%(tileX*tileY);
		
		float wUV = 1f/tileX;
		float hUV = 1f/tileY;
		
		
		// Frames run left to right from the top row, and UV y starts at the bottom. In a 4x4
		// sheet, frame 5 is Rect(0.25, 0.5, 0.25, 0.25).
		texture.uvRect = new Rect(index%tileX*wUV, 1f-((index/tileX+1)*hUV), wUV, hUV);
	}
}
