/*
 * Shows a prompt to buy the full-game item. Start chooses the text: if the item is already owned,
 * it shows an apology and, outside testing, dismisses itself. Otherwise it picks at random between
 * a poem and a price pitch, and adds a five-second countdown that hides the back button for
 * frequent players arriving from game start. OnEnable and OnDisable attach to the
 * GameStore_Controller.ins purchase events. A purchase tap disables the button until a result
 * event restores it or swaps in a thank-you view. GoAway notifies onNagGone and then deactivates
 * the screen.
 */
using UnityEngine;

public class NagManager_Addin : MonoBehaviour
{
	public enum Source { Menu, StartGame };
	/// <summary>
	/// A static field, so the value set by the caller persists across showings; it defaults to
	/// StartGame.
	/// </summary>
	public static Source source = Source.StartGame;

	public UILabel poem;
	public UILabel labelPrice;
	public UIImageButton buttonPurchase;
	public UIImageButton buttonBack;
	public UISprite title;
	public UILabel labelTimer;

	/// <summary>
	/// A positive value means the countdown is running; zero or below means there is no countdown.
	/// </summary>
	private float timer;
	/// <summary>
	/// Seconds since this instance started updating; purchase taps are ignored until it reaches one
	/// second.
	/// </summary>
	private float enablePurchaseTimer;

	public static System.Action onNagGone;
	/// <summary>
	/// Start is called once at the creation of the scene
	/// </summary>
	void Start()
	{
		AudioClipExtension.Play(AudioManager.ins.pleasePurchase);

		if(IAPItemMaster.iapFullGame.owned)
		{
			poem.text = "Hey... there is a problem here, you are not supposed to be seeing this screen. Sorry.";
			if(!AppSettings.TESTING)
			{
				// GoAway deactivates the whole object recursively, so the purchase button is
				// already hidden by then.
				this.GoAway();
				buttonPurchase.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			// Set the contents of the nagging and if there is a timer
			Stat gamesPlayed = PlayerData.GetStat(StatType.GAMES_PLAYED);
			// There is an even chance of showing a poem instead of a price message.
			if (Random.value < 0.5f)
			{
				poem.text = Poems.poems[Random.Range(0, Poems.poems.Length)];
			}
			else
			{
				float gamePrice = 1.99f;
				// With 40 games, 100 × 1.99 / 40 = 4.975, which shows as "5.0" cents through
				// {1:0.0}. Zero games divides by 1 instead.
				float pennyPerGame = 100f * gamePrice / (gamesPlayed.totalValue == 0 ? 1 : gamesPlayed.totalValue);
				// A screen opened from the menu gets the plain offer, whatever the game count.
				if (source == Source.Menu)
				{
					poem.text = "Unlock the game for unlimited play?";
				}
				else if (gamesPlayed.totalValue > 20)
				{
					poem.text = string.Format(
						"Unlock the game for " + gamePrice + " and make this nagging screen go away.\n\n" +
						"You've played {0} games. That's only\n{1:0.0} cents per game!", gamesPlayed.totalValue, pennyPerGame);
				}
				else
				{
					poem.text = string.Format(
						"Unlock the game for " + gamePrice + " and make this nagging screen go away!");
				}
			}
			// The countdown applies only from game start and only above 20 games, so exactly 20
			// games gets none.
			if (source == Source.StartGame && gamesPlayed.totalValue > 20)
			{
				this.labelTimer.gameObject.SetActiveRecursively(true);
				this.buttonBack.gameObject.SetActiveRecursively(false);
				this.timer = 5f;
			}
			else
				this.labelTimer.gameObject.SetActiveRecursively(false);

			// Set the price
			if(IAPItemMaster.iapFullGame.providerData != null)
			{
				// providerData stays null until the inventory query supplies prices; until then
				// the label is left empty.
				labelPrice.text = "Only " + IAPItemMaster.iapFullGame.providerData.price + "!";
			}
			else
			{
				labelPrice.text = string.Empty;
			}
		}
	}

	private void OnEnable()
	{
		// GameStore_Controller.ins must exist before this screen is enabled, or the subscription
		// throws.
		GameStore_Controller.ins.purchaseAttemptFailed += PurchaseFailed;
		GameStore_Controller.ins.purchaseAttemptCancelled += PurchaseCancelled;
		GameStore_Controller.ins.purchaseCompletedSuccesfully += PurchaseSuccess;
	}

	private void OnDisable()
	{
		GameStore_Controller.ins.purchaseAttemptFailed -= PurchaseFailed;
		GameStore_Controller.ins.purchaseAttemptCancelled -= PurchaseCancelled;
		GameStore_Controller.ins.purchaseCompletedSuccesfully -= PurchaseSuccess;
	}

	/// <summary>
	/// Called once per render update
	/// </summary>
	void Update()
	{
		// Track time on screen to prevent purchase button spam
		this.enablePurchaseTimer += Time.deltaTime;

		// Escape key activates the back button
		if (Input.GetKeyDown(KeyCode.Escape)) 
			OnBackButton();
		
		// If we're waiting on the timer and it's zero enable the back button
		if (this.timer > 0)
		{
			this.timer -= Time.deltaTime;
			// Ceil rounds the remaining time up, so 4.2 seconds displays as "5s".
			this.labelTimer.text = Mathf.Ceil(this.timer) + "s";
			if (this.timer <= 0)
			{
				// Runs once, on the frame the timer crosses zero, bringing back the back button
				// and hiding the countdown.
				this.buttonBack.gameObject.SetActiveRecursively(true);
				this.labelTimer.gameObject.SetActiveRecursively(false);
			}
		}
	}

	public void OnBackButton()
	{
		AudioManager.PlayButtonClick();

		GoAway();
	}

	public void OnPurchaseButton()
	{
		// Ignore purchase taps right after the screen opens
		if (enablePurchaseTimer < 1f)
			return;

		AudioManager.PlayButtonClick();

		// In testing, when the item is already owned, the button removes the purchase instead of
		// buying.
		if(AppSettings.TESTING && IAPItemMaster.iapFullGame.owned)
		{
			Debug.Log("Consuming item --- test ONLY!");
			GameStore_Controller.ins.RemovePurchase(IAPItemMaster.iapFullGame);
			IAPItemMaster.iapFullGame.owned = false;
			PlayerData.gamePurchased = false;
			poem.text = "Trying to remove item";
		}
		else
		{
			Debug.Log("On purchase");
			// The button is disabled before the request, so a second tap cannot start another
			// purchase while this one runs.
			PrepareUIForPurchase();
			GameStore_Controller.ins.PurchaseStoreIAP(IAPItemMaster.iapFullGame);
		}
	}

	protected void PurchaseFailed(string message) {
		Log.iap("OfferScreen - purchase failed");
		RestoreUIAfterPurchase();
		// The store's failure message replaces the poem text.
		poem.text = message;
	}

	protected void PurchaseCancelled() {
		Log.iap("OfferScreen - purchase cancelled");
		RestoreUIAfterPurchase();
	}

	protected void PurchaseSuccess() {
		Log.iap("OfferScreen - purchase succeeded");
		
		RestoreUIAfterPurchase();
		
		// On success the purchase button and price stay hidden; only the thank-you title and text
		// remain.
		this.buttonPurchase.gameObject.SetActiveRecursively(false);
		this.labelPrice.gameObject.SetActiveRecursively(false);
		
		this.title.spriteName = "thankyou";
		this.poem.text = "YOU ROCK!";

		// Reports the purchase together with the total games played, cast to int.
		AnalyticsComponent.IAP("fullgame2", (int)PlayerData.GetStat(StatType.GAMES_PLAYED).totalValue);
	}

	// Convenience method to disable the purchase button while a purchase runs
	protected void PrepareUIForPurchase() {
		// Only the UIButtonMessage component is switched off, so the button stays visible but
		// sends no message.
		buttonPurchase.GetComponent<UIButtonMessage>().enabled = false;
	}
	
	// Convenience method to restore the ui after a failed or cancelled purchase
	protected void RestoreUIAfterPurchase() {
		buttonPurchase.GetComponent<UIButtonMessage>().enabled = true;
	}

	protected void GoAway() {
		// The listener is notified before deactivation; OnDisable then removes the store event
		// handlers.
		if(onNagGone != null)
			onNagGone();
		gameObject.SetActiveRecursively(false);
	}
}
