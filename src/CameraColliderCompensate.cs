/*
 * On its first LateUpdate only, sets the BoxCollider center to position × (1 − camera orthographic
 * size ÷ baseSize); a size of 4.8 gives zero.
 */
using UnityEngine;

public class CameraColliderCompensate : MonoBehaviour
{
	public float baseSize = 4.8f;
	private bool init = false;
	
	private void LateUpdate()
	{
		if(!init){
			float cameraSize = GetComponent<UIButtonBase>().renderCamera.orthographicSize;
			BoxCollider _bc = GetComponent<BoxCollider>();
			_bc.center = transform.position - (transform.position * cameraSize / baseSize);
			init = true;
		}
	}
}
