/*
 * Pushes the serialized color into a named shader property of the renderer's material. It checks
 * at most once per updateRate seconds and writes only when the color has changed.
 */
using UnityEngine;

public class ChangeMeshColor : MonoBehaviour {

	[SerializeField]private Color color;
	[SerializeField]private float updateRate= 0.05f;
	private Color lastColor;
	
	[SerializeField]private Renderer _renderer;
	[SerializeField]private string propertyName;
	
	private float elapsed;
	private int colorIndex;
	
	void Awake()
	{
		// The property name is hashed once, so changing propertyName later has no effect.
		colorIndex = Shader.PropertyToID( propertyName ); 
	}
	
	void LateUpdate() {
		elapsed += Time.deltaTime;
		if( elapsed >= updateRate) {
			elapsed = 0;
			if(!color.Equals( lastColor ))
			{
				_renderer.material.SetColor(colorIndex, color);
				lastColor = color;
			}
		}
	}

}
