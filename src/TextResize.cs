/*
 * Shrinks a group of text meshes together so the first one does not run past the GUI camera's
 * right edge. Setting debugResize runs this once.
 */
using UnityEngine;

public class TextResize : MonoBehaviour {

	[SerializeField]private TextMesh[] textMeshes;
	public bool debugResize;
	
	void Update()
	{
		if(debugResize) {
			debugResize = false;
			ResizeText();
		}
	}
	
	public void ResizeText()
	{
		foreach(TextMesh textMesh in textMeshes) {
			// Scale is reset first so the bounds are measured at full size.
			textMesh.transform.localScale = Vector3.one;
		}
		float textWidth = textMeshes[0].GetComponent<Renderer>().bounds.size.x;
		
		float camHalfWidth = GUIManager.instance.guiCamera.orthographicSize * Camera.main.aspect;
		float camRightEdge = GUIManager.instance.guiCamera.transform.position.x + camHalfWidth;
		float overhang = textMeshes[0].GetComponent<Renderer>().bounds.max.x - camRightEdge;
		
		Debug.DrawRay(new Vector3(camRightEdge, GUIManager.instance.guiCamera.transform.position.y, 0f), Vector3.up, Color.red, 1000);
		Debug.DrawRay(textMeshes[0].GetComponent<Renderer>().bounds.max, Vector3.up, Color.yellow, 1000);
		
		if(overhang > 0)
		{
			// Example: width 4 and overhang 1 give 0.75, and times 0.9 that is 0.675 for every
			// mesh.
			float newScale = 1 - overhang / textWidth;
			foreach(TextMesh textMesh in textMeshes) {
				textMesh.transform.localScale = Vector3.one * newScale * 0.9f;
			}
		}
	}
}
