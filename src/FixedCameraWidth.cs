using UnityEngine;

public class FixedCameraWidth : MonoBehaviour
{
    private void Start()
    {
        // Scales the scene's size by 640/1024, so 5.12 becomes 3.2.
        float fixOrthosizeHeight = camera.orthographicSize * 640 / 1024;
        // The ratio of width:height
        float aspectRatio = camera.aspect;
        // Uses long side over short side in either orientation, so the ratio is at least 1. For
        // example, 3.2 × 1.775 gives 5.68.
        if (aspectRatio < 1.0f) {
            aspectRatio = 1.0f / aspectRatio;
        }

        // Change our camera
        camera.orthographicSize = fixOrthosizeHeight * aspectRatio;

        // Reposition all EZ Game Objects that need repositioning
        Object[] screenPlacements = GameObject.FindSceneObjectsOfType(typeof(EZScreenPlacement));
        foreach (EZScreenPlacement ezGO in screenPlacements)
        {
            ezGO.PositionOnScreenRecursively();
        }
    }
}
