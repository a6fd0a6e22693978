/*
 * Animates the vise sprite from the board's state. While the board reports movement, it steps
 * through three frames in a direction set by the sign and starts the drill sound once. draw sets
 * only the sprite's y, to the board's vise offset.
 */
using UnityEngine;

public class Vise {
	private int currentIndex;
	
	private bool soundPlaying;
	
	private GameManager gameManager;
	private GameplayManager gameplayManager;
	private SnoodBoard snoodBoard;

	private PackedSprite sprite;
	private Vector3 temp;
	
	public Vise(GameManager gameManagerIn, GameplayManager gameplayManagerIn){
		this.gameManager = gameManagerIn;
		this.gameplayManager = gameplayManagerIn;
		this.snoodBoard = gameplayManager.snoodBoard;
		this.sprite = GameManager.vise.GetComponent<PackedSprite>();
		temp = this.sprite.transform.position;
	}
	
	public void UpdateVise(){
		float viseMoving = snoodBoard.getViseMoving();
		if (viseMoving != 0){
			if (!soundPlaying){
				soundPlaying = true;
				AudioManager.ins.drillPress.Play();
			}
			
			// Positive movement steps backward (0, 2, 1, 0); negative movement steps forward (0,
			// 1, 2, 0).
			if (viseMoving > 0){
				currentIndex = currentIndex - 1;
				if (currentIndex < 0){
					currentIndex = 2;
				}
			} else {
				currentIndex = (currentIndex + 1) % 3;
			}
			sprite.SetFrame(0, currentIndex);
		} else {
			if (soundPlaying){
				// Only the flag is cleared, so the next movement plays the sound again.
				soundPlaying = false;
			}
		}
	}
	
	public void draw(){
		temp.y = snoodBoard.getYViseOffset();
		sprite.transform.position = temp;
	}
	
	public void resize(Rect playFieldRect){
		float boardScale = playFieldRect.width / 320.0f;
	}
}
