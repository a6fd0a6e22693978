using UnityEngine;

/// <summary>
/// Holds the art of each snood set; every array is indexed by SnoodSet (Classic, then New).
/// </summary>
public class SnoodSetManager : MonoBehaviour {
	
	private static SnoodSetManager ins;
	
	public GameObject[] gunPrefabs;
	public GameObject[] backgroundPrefabs;
	public GameObject[] snoodPrefabs;
	public SnoodSetVariables[] setVariables;
	
	private void Awake(){
		ins = this;
	}
	
	public static GameObject GetGunPrefab(SnoodSet snoodSet){
		return ins.gunPrefabs[(int)snoodSet];
	}
	
	public static GameObject GetBackgroundPrefab(SnoodSet snoodSet){
		return ins.backgroundPrefabs[(int)snoodSet];
	}
	
	public static GameObject GetSnoodPrefab(SnoodSet snoodSet){
		return ins.snoodPrefabs[(int)snoodSet];
	}
	
	public static SnoodSetVariables GetSetVariables(SnoodSet snoodSet){
		return ins.setVariables[(int)snoodSet];
	}
}
