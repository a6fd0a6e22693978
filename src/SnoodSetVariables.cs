using UnityEngine;

/// <summary>
/// Per snood set layout values: where the energy meter sits when empty and when full.
/// </summary>
[System.Serializable]
public class SnoodSetVariables {
	public float energy0XPosition;
	public float energy100XPosition;
}
