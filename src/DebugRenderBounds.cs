using UnityEngine;

public class DebugRenderBounds : MonoBehaviour {
	
	#region public fields
	/// <summary>
	/// Wether to show this bounds when selected only or all the time
	/// </summary>
	[SerializeField]
	private bool onlySelected = true;

	/// <summary>
	/// Color of the gizmo
	/// </summary>
	[SerializeField]
	private Color gizmoColor = Color.white;
	#endregion
	#region MonoBehaviour
	/// <summary>
	/// Gizmo rendering all the time, unless onlySelected is set
	/// </summary>
	void OnDrawGizmos()
	{
		if (!onlySelected)
		{
			OnDrawGizmosSelected();
		}
	}

	/// <summary>
	/// Gizmo rendering for selection and active state
	/// </summary>
	void OnDrawGizmosSelected()
	{
		//Get all renderers in children, not very efficient!!!
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		
		if (renderers.Length > 0)
		{
			
			// Start the union from the first renderer so the origin is not pulled into it. With no
			// renderers, nothing is drawn.
			Bounds total = renderers[0].bounds;
			for (int i = 1; i < renderers.Length; i++)
			{
				total.Encapsulate(renderers[i].bounds);
			}
			
			Gizmos.color = gizmoColor;

			//Draw cube based on all renderer components bounds
			Gizmos.DrawWireCube(total.center, total.size);
		}
	}
	#endregion
}
