using UnityEngine;

/// <summary>
/// Utility class for fps debugging
/// </summary>
public class Debug_FPS : MonoBehaviour
{
	#region private fields
	/// <summary>
	/// Cache reference
	/// </summary>
	private TextMesh textMesh;
    /// <summary>
    /// Frame counting
    /// </summary>
	private int FPSCount;
	private int FPSSum;

    /// <summary>
    /// Time value
    /// </summary>
	private float elapsedTime;
	private float elapsedTimeSum;
    #endregion

	#region MonoBehaviour
	/// <summary>
	/// Cache components and reset timers
	/// </summary>
	void Start()
	{
		textMesh = GetComponent<TextMesh>();
		elapsedTime = 0;
		elapsedTimeSum = 0f;

	}
	/// <summary>
	/// Count frames and time of frames to calc instant and average frame time
	/// </summary>
	void Update()
	{
		FPSCount++;
		FPSSum++;
		elapsedTime += Time.unscaledDeltaTime;
		elapsedTimeSum += Time.unscaledDeltaTime;
		// The first line covers the latest window of at least 1 s, and the average covers all time
		// since Start. For example, 120 frames in 2.0 s shows 60.00.
		if (elapsedTime >= 1f)
		{
            //print text to mesh and reset timers and counters
			textMesh.text = "FPS: "+( FPSCount / elapsedTime).ToString("n2") +"\n" + "AVG: " + (FPSSum / (elapsedTimeSum)).ToString("n2") ;
			FPSCount = 0;
			elapsedTime = 0;
        }	
	}
	#endregion
}
