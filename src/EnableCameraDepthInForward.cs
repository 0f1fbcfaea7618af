using UnityEngine;

// usefull for custom image effects using forward rendering

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {
    void Start() 
    {
        Set();

    }

    void Set() 
    {
        // Only turns depth on when no mode is set, so a mode set elsewhere is kept.
        if (camera.depthTextureMode == DepthTextureMode.None)
            camera.depthTextureMode = DepthTextureMode.Depth;
    }
}
