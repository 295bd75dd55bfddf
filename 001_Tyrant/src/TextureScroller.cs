/*
 * Scrolls a material's main texture offset a little more each frame.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour {
	
	private float _xOffset = 0;
	private float _yOffset = 0;
	
	public float horScrolling =0.5f;
	public float vertScrolling = 0.5f;
	
	
	void Start () {
	
	}
	
	void Update () {

		// The offset moves by the speed over ten per second: 0.5 gives 0.05 units per second.
		_xOffset += (Time.deltaTime * horScrolling)/10;
		_yOffset+= (Time.deltaTime * vertScrolling)/10;
		renderer.material.mainTextureOffset = new Vector2(_xOffset, _yOffset);
	}
}
