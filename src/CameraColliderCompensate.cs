using UnityEngine;

public class CameraColliderCompensate : MonoBehaviour
{
	public float baseSize = 4.8f;
	private bool init = false;
	
	private void LateUpdate()
	{
		if(!init){
			float cameraSize = (base.GetComponent<UIButtonBase>()).renderCamera.orthographicSize;
			BoxCollider _bc = (BoxCollider)base.GetComponent<BoxCollider>();
			// Offset is position × (1 − size/baseSize), so it is zero when size equals baseSize.
			_bc.center = base.transform.position - (base.transform.position * cameraSize / baseSize);
			init = true;
		}
	}
}
