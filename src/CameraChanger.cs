/*
 * Keeps a list of camera presets and applies one on request for debug camera switching. In the
 * editor, ticking _addCurrent saves the camera's current position, rotation and orthographic size
 * as a preset. Ticking _removeAt deletes the preset at _removeIndex. Both flags clear themselves
 * after one Update. ChangeCamera either places the camera directly and stops following, or hands
 * the preset to FollowCharacterCamera as an offset.
 */
using System.Collections.Generic;

using UnityEngine;
/// <summary>
/// Utility class to change camera on debug mode
/// </summary>
public class CameraChanger : MonoBehaviour
{

    /// <summary>
    /// Found by object name on first use and then cached; while no such object exists it returns
    /// null and searches again on each access.
    /// </summary>
    public TextMesh textMesh
    {
        get
        {
            if (_textMesh == null)
            {
                GameObject go = GameObject.Find("CameraLabelWOWO");
                if (go != null)
                {
                    _textMesh = go.GetComponent<TextMesh>();
                }
                
            }

            return _textMesh;
        }
    }
            

    #region private fields
    /// <summary>
    /// Cached components
    /// </summary>
    private FitViewport fitViewPort;
    private FollowCharacterCamera cameraFollow;
    private Camera camera;
    #endregion

    #region public fields
    /// <summary>
    /// camera positions and rotations
    /// </summary>
    public List<CameraSettings> cameraSettings;
	public int currentCamera;
    #endregion

    #region private serialized fields
    /// <summary>
    /// In editor camera change
    /// </summary>
    public bool _addCurrent;

    public int _removeIndex;
    public bool _removeAt;
    public TextMesh _textMesh;
   
    #endregion
    /// <summary>
    /// Update and ChangeCamera both use these cached references, and they are looked up only on
    /// this same object.
    /// </summary>
    void Start()
    {
        fitViewPort = GetComponent<FitViewport>();
        camera = GetComponent<Camera>();
        cameraFollow = GetComponent<FollowCharacterCamera>();

        if (cameraSettings == null)
        {
            cameraSettings = new List<CameraSettings>();
        }
    }
   
    void Update()
    {
        //Add camera value to array
        if (_addCurrent)
        {
            // CameraSettings is a struct, so every field must be assigned before the value is
            // added; new presets never follow.
            CameraSettings newCamSettings;
            newCamSettings.position = camera.transform.position;
            newCamSettings.eulerRotation = camera.transform.rotation.eulerAngles;
            newCamSettings.size = camera.orthographicSize;
            newCamSettings.follow = false;
            newCamSettings.followRotation = false;

            cameraSettings.Add(newCamSettings);
            _addCurrent = false;
        }

        if (_removeAt)
        {
            // Only indices from 1 to Count-1 are removed; any other index just clears the flag.
            if (_removeIndex > 0 && _removeIndex < cameraSettings.Count)
            {
                cameraSettings.RemoveAt(_removeIndex);
            }

            _removeAt = false;
        }
    }
    #region Main Functions
    /// <summary>
    /// Set next camera settings
    /// </summary>
    public void NextCamera()
    {
        ChangeCamera(currentCamera + 1);
    }
    public void PrevCamera()
    {
        ChangeCamera(currentCamera - 1);
    }
    public void ChangeCamera(int index)
    {
        // The same range of 1 to Count-1 applies, with no wrap: with three presets and
        // currentCamera 2, NextCamera asks for 3 and nothing changes.
        if (index > 0  && index < cameraSettings.Count)
        {
            currentCamera = index;
            if (!cameraSettings[currentCamera].follow)
            {
                camera.orthographicSize = cameraSettings[currentCamera].size;
                camera.transform.position = cameraSettings[currentCamera].position;
                camera.transform.rotation = Quaternion.Euler(cameraSettings[currentCamera].eulerRotation);
                // This sets the enabled field declared in FollowCharacterCamera, which hides
                // Behaviour.enabled, so LateUpdate keeps running and only checks the field.
                cameraFollow.enabled = false;
            }
            else
            {
                camera.orthographicSize = cameraSettings[currentCamera].size;
                // In follow mode the preset's position and rotation become offsets from the snake
                // head instead of world values.
                cameraFollow.SetCamera(cameraSettings[currentCamera].position, cameraSettings[currentCamera].eulerRotation, cameraSettings[currentCamera].followRotation);
            }

            if (textMesh != null)
            {
                // n0 formatting gives text such as CAM 2.
                textMesh.text = "CAM " + currentCamera.ToString("n0");
            }
        }
    }
    #endregion
}
