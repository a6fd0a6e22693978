/*
 * Board size in cells (9 × 13 = 117) and in pixels. SNOOD_WIDTH2 and SNOOD_HEIGHT2 are halved once
 * at static initialization and don't follow later changes.
 */
using UnityEngine;

public class GameConstants : MonoBehaviour {
	public const int BOARD_WIDTH = 9;
	public const int BOARD_HEIGHT = 13;
	public const int BOARD_CELL_MAX = 117;
	
	public static float BOARD_PIXEL_WIDTH = 320.0f;
	public static float BOARD_PIXEL_HEIGHT = 480.0f;
	
	public const float BORDER_PIXELS = 0.04f;
	public const float SPACE_BETWEEN_SNOODS = 0.01f;
	public static float SNOOD_WIDTH = 32.0f;
	public static float SNOOD_HEIGHT = 32.0f;
	public static float SNOOD_WIDTH2 = SNOOD_WIDTH / 2.0f;
	public static float SNOOD_HEIGHT2 = SNOOD_HEIGHT / 2.0f;
	
	public const float EXPLOSION_TIME = 0.5f;
}
