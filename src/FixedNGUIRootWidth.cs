using UnityEngine;

public class FixedNGUIRootWidth : MonoBehaviour {
    void Start()
    {
        UIRoot rootScript = GetComponent<UIRoot>();

        // The 1024f keeps this a float division. For example, a manualHeight of 1024 becomes 640.
        float fixOrthosizeHeight = rootScript.manualHeight * 640 / 1024f;
        // The ratio of width:height
        float aspectRatio = Camera.main.aspect;
        // Uses long side over short side in either orientation. For example, 640 × 1.5 on a 3:2
        // screen gives 960.
        if (aspectRatio < 1.0f) {
            aspectRatio = 1.0f / aspectRatio;
        }

        // Change our camera
        rootScript.manualHeight = (int)(fixOrthosizeHeight * aspectRatio);

        // Reposition all EZ Game Objects that need repositioning
        Object[] screenPlacements = GameObject.FindSceneObjectsOfType(typeof(EZScreenPlacement));
        foreach (EZScreenPlacement ezGO in screenPlacements) {
            ezGO.PositionOnScreenRecursively();
        }
    }
}
