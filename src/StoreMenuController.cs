/*
 * Runs a store overlay for two continue products through an Android billing singleton. Awake
 * subscribes to the billing-setup, product-retrieval and purchase events, and Back_Click is the
 * one place they are removed. Start hides everything and animates the back circle in;
 * InTransitionEnd fades each item to full or 0.3 alpha from the saved purchase flags, then enables
 * the buttons half a second later. A buy click either starts a store connection and locks the
 * buttons until a callback, or purchases directly. The callbacks record purchases in save data and
 * set m_isPurchasing, which decides whether closing resumes play or shows the game-over screen.
 */
using UnityEngine;
using Prime31;

public class StoreMenuController : MonoBehaviour 
{
	/// <summary>
	/// Duration in seconds shared by every fade and scale tween in the intro and outro.
	/// </summary>
	private const float TRANSITION_TIME = 0.5f;

	public tk2dTextMesh 		TitleText;
	
	public RGButton 			IAP10Box;
	public UnitySpriteController IAP10Icon;
	public tk2dTextMesh 		IAP10Text;

	public RGButton 			IAPUnlimitedBox;
	public UnitySpriteController IAPUnlimitedIcon;
	public tk2dTextMesh 		IAPUnlimitedText;

	public RGButton				BackButtons;
	public UnitySpriteController Backcircle;

	public UnitySpriteController Background;

	/// <summary>
	/// Text meshes are faded by tweening their color, so these white tints differ only in alpha:
	/// hidden, shown, and dimmed to 0.3 for owned items.
	/// </summary>
	private Color AlphaZero;
	private Color AlphaOne;
	private Color AlphaFade;
	
	/// <summary>
	/// Set when either callback records a purchase during this visit; Back_Click then resumes
	/// gameplay instead of showing the game-over screen.
	/// </summary>
	private bool m_isPurchasing;

	private void Awake()
	{
		// Listeners stay on the singleton until Back_Click removes them, so the handlers can fire
		// at any point while the store is open.
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
		//INVENTORY EVENTS
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", OnProductPurchased);
		
		// Built here because Start reads AlphaZero to hide the text.
		AlphaZero = new Color(1, 1, 1, 0);
		AlphaOne = Color.white;
		AlphaFade = new Color(1, 1, 1, 0.3f);
	}
	
	private void Start ()
	{
		Background.Alpha = 0;
		BackButtons.enabled = false;
		BackButtons.SpriteController.Alpha = 0;
		Backcircle.Alpha = 0;
		
		TitleText.color = AlphaZero;
		
		IAP10Box.enabled = false;
		IAP10Box.SpriteController.Alpha = 0;
		IAP10Icon.Alpha = 0;
		IAP10Text.color = AlphaZero;
		
		IAPUnlimitedBox.enabled = false;
		IAPUnlimitedBox.SpriteController.Alpha = 0;
		IAPUnlimitedIcon.Alpha = 0;
		IAPUnlimitedText.color = AlphaZero;

		// Starts large so the tween below shrinks it to 194 over TRANSITION_TIME, eased out.
		Backcircle.Scale = Vector2.one * 600;
		
		Holoville.HOTween.HOTween.To(Background, TRANSITION_TIME, "Alpha", 0.8f);
		Holoville.HOTween.HOTween.To(BackButtons.SpriteController, TRANSITION_TIME, "Alpha", 1);
		// InTransitionEnd runs when this circle tween ends; the background and back-button fades
		// take the same time.
		Holoville.HOTween.HOTween.To(Backcircle, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("Alpha", 1).Prop("Scale", new Vector2(194,194)).Ease(Holoville.HOTween.EaseType.EaseOutQuint).OnComplete(InTransitionEnd));
		
		RGSoundManager.FadeBackgroundMusicOut(0.75f, false);
	}

	public void InTransitionEnd()
	{
		Holoville.HOTween.HOTween.To(TitleText, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("color", AlphaOne).Ease(Holoville.HOTween.EaseType.EaseInQuint));
		
		// An owned item fades to 0.3 alpha instead of 1. For example, with ContinueUnlimitedBought
		// true, both boxes dim, because the ten-pack check below also accepts the unlimited flag.
		if (SaveDataManager.PurchaseData.ContinueUnlimitedBought)
		{
			SceneUtils.FadeSpriteRenderer(IAPUnlimitedBox.SpriteController.CachedSprite, 0.3f, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseInQuint);
			SceneUtils.FadeSpriteRenderer(IAPUnlimitedIcon.CachedSprite, 0.3f, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseInQuint);
			Holoville.HOTween.HOTween.To(IAPUnlimitedText, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("color", AlphaFade).Ease(Holoville.HOTween.EaseType.EaseInQuint));
		}
		else
		{
			SceneUtils.FadeSpriteRenderer(IAPUnlimitedBox.SpriteController.CachedSprite, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseInQuint);
			SceneUtils.FadeSpriteRenderer(IAPUnlimitedIcon.CachedSprite, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseInQuint);
			Holoville.HOTween.HOTween.To(IAPUnlimitedText, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("color", AlphaOne).Ease(Holoville.HOTween.EaseType.EaseInQuint));
		}
		
		// Dimmed when either flag is set, which matches the enable rule for IAP10Box in the
		// callbacks.
		if (SaveDataManager.PurchaseData.ContinueUnlimitedBought || SaveDataManager.PurchaseData.Continue10Bought)
		{
			SceneUtils.FadeSpriteRenderer(IAP10Box.SpriteController.CachedSprite, 0.3f, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseInQuint);
			SceneUtils.FadeSpriteRenderer(IAP10Icon.CachedSprite, 0.3f, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseInQuint);
			Holoville.HOTween.HOTween.To(IAP10Text, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("color", AlphaFade).Ease(Holoville.HOTween.EaseType.EaseInQuint));
		}
		else
		{
			SceneUtils.FadeSpriteRenderer(IAP10Box.SpriteController.CachedSprite, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseInQuint);
			SceneUtils.FadeSpriteRenderer(IAP10Icon.CachedSprite, 1, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseInQuint);
			Holoville.HOTween.HOTween.To(IAP10Text, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("color", AlphaOne).Ease(Holoville.HOTween.EaseType.EaseInQuint));
		}
		
		// Waits 0.5 s, the same as TRANSITION_TIME, so the buttons enable only after the fades
		// have finished.
		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence();
		seq.AppendInterval(0.5f);
		seq.AppendCallback(delegate() { 
			BackButtons.enabled = true;
			
			// Example: Continue10Bought true and unlimited false leaves only IAPUnlimitedBox
			// clickable; ContinueUnlimitedBought true disables both boxes.
			IAP10Box.enabled = !SaveDataManager.PurchaseData.Continue10Bought && !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
			IAPUnlimitedBox.enabled = !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
		});
		seq.Play();
	}
	
	/// <summary>
	/// Removes the billing listeners before the store fades out and destroys itself, so no callback
	/// reaches this object afterwards.
	/// </summary>
	public void Back_Click()
	{
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);
		//INVENTORY EVENTS
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_product_purchased", OnProductPurchased);
		
		Holoville.HOTween.HOTween.To(TitleText, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("color", AlphaZero).Ease(Holoville.HOTween.EaseType.EaseOutQuint));
		
		// All inputs are disabled before the outro starts, so nothing can be clicked during the
		// 0.5 s fade.
		BackButtons.enabled = false;
		
		Holoville.HOTween.HOTween.To(Background, TRANSITION_TIME, "Alpha", 0);
		Holoville.HOTween.HOTween.To(BackButtons.SpriteController, TRANSITION_TIME, "Alpha", 0);
		
		IAP10Box.enabled = false;
		IAPUnlimitedBox.enabled = false;
		
		SceneUtils.FadeSpriteRenderer(IAPUnlimitedBox.SpriteController.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer(IAPUnlimitedIcon.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutQuint);
		Holoville.HOTween.HOTween.To(IAPUnlimitedText, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("color", AlphaZero).Ease(Holoville.HOTween.EaseType.EaseOutQuint));
		
		SceneUtils.FadeSpriteRenderer(IAP10Box.SpriteController.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer(IAP10Icon.CachedSprite, 0, TRANSITION_TIME, Holoville.HOTween.EaseType.EaseOutQuint);
		Holoville.HOTween.HOTween.To(IAP10Text, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("color", AlphaZero).Ease(Holoville.HOTween.EaseType.EaseOutQuint));
		
		// After a purchase here, the paused game resumes. Music fades back in, and once the circle
		// has grown to 600 and faded, the buttons are reactivated, time is unpaused and the store
		// is destroyed. Player.Reset and ClearBullets run straight away, not after the tween.
		if (m_isPurchasing)
		{
			RGSoundManager.FadeBackgroundMusicIn(0.75f);
			RGSoundManager.PlaySFXOneShot("Barrier/SpecialSlowMO_End");
			
			Holoville.HOTween.HOTween.To(Backcircle, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("Alpha", 0).Prop("Scale", new Vector2(600,600)).Ease(Holoville.HOTween.EaseType.EaseOutQuint).OnComplete(delegate() {
				GameManager.ActivateButtons();
				TimeManager.GlobalPause(false);
				Destroy(gameObject);
			}));
			
			Player.Reset();
			EnemyBullet.ClearBullets(false);
		}
		else
		{
			// With no purchase, the game-over screen prefab is instantiated at once while the
			// store fades out and destroys itself.
			RGSoundManager.PlaySFXOneShot("ButtonCancel");

			Holoville.HOTween.HOTween.To(Backcircle, TRANSITION_TIME, new Holoville.HOTween.TweenParms().Prop("Alpha", 0).Prop("Scale", new Vector2(600,600)).Ease(Holoville.HOTween.EaseType.EaseOutQuint).OnComplete(delegate() { 
				Destroy(gameObject);
			}));
			Instantiate(Resources.Load("Prefabs/GamePlay/GameOverScreen"));
		}
	}
	
	public void Buy10_Click()
	{
		// Runs only when the store is neither connected nor connecting. It starts the connection
		// and locks all buttons until OnBillingConnected or OnRetriveProductsFinised unlocks them.
		// This click buys nothing; a later click does.
		if (!SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectd && !SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectingToServiceInProcess)
		{
			AndroidNative.ShowToastNotification("Connecting to store...", 2);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
			
			BackButtons.enabled = false;
			IAP10Box.enabled = false;
			IAPUnlimitedBox.enabled = false;
			return;
		}
		
		// This product ID must match the SKU checks in OnRetriveProductsFinised and
		// OnProductPurchased.
		SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase("inheritage.continue.10");
	}

	/// <summary>
	/// Same connect-or-purchase flow as Buy10_Click, for the unlimited product.
	/// </summary>
	public void BuyUnlimited_Click()
	{
		if (!SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectd && !SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectingToServiceInProcess)
		{
			AndroidNative.ShowToastNotification("Connecting to store...", 2);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
			
			BackButtons.enabled = false;
			IAP10Box.enabled = false;
			IAPUnlimitedBox.enabled = false;
			return;
		}

		SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase("inheritage.continue.unlimited");
	}
	
	/// <summary>
	/// On success it requests product details, and the buttons stay locked until
	/// OnRetriveProductsFinised. On failure it unlocks them here using the saved purchase flags.
	/// </summary>
	void OnBillingConnected(CEvent e) 
	{
		BillingResult result = e.data as BillingResult;
		
		if(result.isSuccess) 
		{
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
		} 
		else
		{
			AndroidNative.showMessage("Alert", "Can't connect to store");
			BackButtons.enabled = true;
			IAP10Box.enabled = !SaveDataManager.PurchaseData.Continue10Bought && !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
			IAPUnlimitedBox.enabled = !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
		}
	}
	
	/// <summary>
	/// Scans owned purchases for products not yet flagged in save data, so each grant is applied
	/// once per flag. For example, owning the ten-pack with Continue10Bought false adds 10
	/// continues and sets the flag. The buttons are unlocked after the scan, whether or not it
	/// succeeded.
	/// </summary>
	void OnRetriveProductsFinised(CEvent e) 
	{
		BillingResult result = e.data as BillingResult;
		
		if (result.isSuccess) 
		{
			var inventory = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory;
			
			int loopTime = inventory.purchases.Count;
			for (int i = 0; i < loopTime; i++)
			{
				if (inventory.purchases[i].SKU == "inheritage.continue.10" && !SaveDataManager.PurchaseData.Continue10Bought)
				{
					IAP10Box.SpriteController.Alpha = 0.3f;
					IAP10Icon.Alpha = 0.3f;
					IAP10Text.color = AlphaFade;
					
					AndroidNative.showMessage("Info", "Thank you for your purchase!");
					
					m_isPurchasing = true;
					
					SaveDataManager.GeneralData.CurrentContinue += 10;
					
					SaveDataManager.PurchaseData.Continue10Bought = true;
					
					SaveDataManager.SavePurchaseData();
				}
				else if (inventory.purchases[i].SKU == "inheritage.continue.unlimited" && !SaveDataManager.PurchaseData.ContinueUnlimitedBought)
				{
					IAPUnlimitedBox.SpriteController.Alpha = 0.3f;
					IAPUnlimitedIcon.Alpha = 0.3f;
					IAPUnlimitedText.color = AlphaFade;
					IAP10Box.SpriteController.Alpha = 0.3f;
					IAP10Icon.Alpha = 0.3f;
					IAP10Text.color = AlphaFade;
					
					AndroidNative.showMessage("Info", "Thank you for your purchase!");
					
					m_isPurchasing = true;
					
					// Unlimited sets continues to 99 rather than adding to them, and it also sets
					// the ten-pack flag so that box stays disabled too.
					SaveDataManager.GeneralData.CurrentContinue = 99;
					
					SaveDataManager.PurchaseData.Continue10Bought = true;
					SaveDataManager.PurchaseData.ContinueUnlimitedBought = true;
					
					SaveDataManager.SavePurchaseData();
				}
			}
		}
		else
		{
			AndroidNative.showMessage("Alert", "Can't connect to store");
		}
		
		BackButtons.enabled = true;
		IAP10Box.enabled = !SaveDataManager.PurchaseData.Continue10Bought && !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
		IAPUnlimitedBox.enabled = !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
	}

	/// <summary>
	/// Applies the grant for whichever product ID was bought. For example, buying the ten-pack with
	/// 3 continues gives 13. A failed result skips straight to unlocking the buttons.
	/// </summary>
	private void OnProductPurchased(CEvent e)
	{
		BillingResult result = e.data as BillingResult;
		
		if (result.isSuccess) 
		{
			if (result.purchase.SKU == "inheritage.continue.10")
			{
				IAP10Box.SpriteController.Alpha = 0.3f;
				IAP10Icon.Alpha = 0.3f;
				IAP10Text.color = AlphaFade;
				
				AndroidNative.showMessage("Info", "Thank you for your purchase!");
				
				m_isPurchasing = true;
				
				SaveDataManager.GeneralData.CurrentContinue += 10;
				
				SaveDataManager.PurchaseData.Continue10Bought = true;
				
				SaveDataManager.SavePurchaseData();
			}
			else if (result.purchase.SKU == "inheritage.continue.unlimited")
			{
				IAPUnlimitedBox.SpriteController.Alpha = 0.3f;
				IAPUnlimitedIcon.Alpha = 0.3f;
				IAPUnlimitedText.color = AlphaFade;
				IAP10Box.SpriteController.Alpha = 0.3f;
				IAP10Icon.Alpha = 0.3f;
				IAP10Text.color = AlphaFade;
				
				AndroidNative.showMessage("Info", "Thank you for your purchase!");
				
				m_isPurchasing = true;
				
				SaveDataManager.GeneralData.CurrentContinue = 99;
				
				SaveDataManager.PurchaseData.Continue10Bought = true;
				SaveDataManager.PurchaseData.ContinueUnlimitedBought = true;
				
				SaveDataManager.SavePurchaseData();
			}
		}
		
		// Same unlock rule as the other callbacks: the unlimited purchase blocks both boxes, and
		// the ten-pack blocks only its own.
		BackButtons.enabled = true;
		IAP10Box.enabled = !SaveDataManager.PurchaseData.Continue10Bought && !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
		IAPUnlimitedBox.enabled = !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
	}
}
