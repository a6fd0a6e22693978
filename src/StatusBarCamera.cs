/*
 * At start, sets the orthographic size to 640/1024 of its value times the aspect ratio, inverted
 * when below 1. It then repositions every EZScreenPlacement and moves the camera by the size
 * change. Example: size 5 at aspect 1.5 becomes 4.6875 and moves −0.3125.
 */
using UnityEngine;

public class StatusBarCamera : MonoBehaviour
{
	private void Start(){
		
		float fixOrthosizeHeight = camera.orthographicSize * 640 / 1024;

        float aspectRatio = camera.aspect;
        if (aspectRatio < 1.0f) {
            aspectRatio = 1.0f / aspectRatio;
        }
		
		float prev_ortho_size = camera.orthographicSize;
		float cur_ortho_size = fixOrthosizeHeight * aspectRatio;

        // Change our camera
        camera.orthographicSize = cur_ortho_size;
		
		// Reposition all EZ Game Objects that need repositioning
        Object[] screenPlacements = GameObject.FindSceneObjectsOfType(typeof(EZScreenPlacement));
        foreach (EZScreenPlacement ezGo in screenPlacements) {
            ezGo.PositionOnScreenRecursively();
        }
		
        camera.gameObject.transform.Translate(0.0f, (cur_ortho_size - prev_ortho_size), 0.0f);
	}

}
