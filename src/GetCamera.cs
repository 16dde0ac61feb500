/*
 * After each scene load, and only when the scene is "MainMenuScene", finds the GameObject named
 * CameraObjectUniqueName and assigns its Camera to CameraCanvas.worldCamera. A missing object,
 * Camera component or canvas logs an error and leaves the canvas unchanged.
 */
using UnityEngine;

public class GetCamera : MonoBehaviour {
    public Canvas CameraCanvas;
    public string CameraObjectUniqueName = string.Empty;
    void OnLevelWasLoaded(int i)
    {
        if (!Application.loadedLevelName.Equals("MainMenuScene"))
            return;

        GameObject camObj = GameObject.Find(CameraObjectUniqueName);

        if(camObj == null)
        {
            Debug.LogError("Game object not found");
            return;
        }

        Camera cam = camObj.GetComponent<Camera>();
        
        if(cam == null)
        {
            Debug.LogError("Camera not found");
            return;
        }

        if(CameraCanvas == null)
        {
            Debug.LogError("Camera canvas not assigned!");
            return;
        }

        CameraCanvas.worldCamera = cam;
    }
}
