/*
 * Runs the store screen, where the player gets extra continues by opening one of three social
 * pages or by buying one of two in-app products through Android billing. OnEnable subscribes three
 * billing events. Start and the two Buy handlers connect to the store when needed, and the billing
 * callbacks record purchases in SaveDataManager. InitializeScene fades the screen in and
 * Back_Click fades it out. While a connection check, store connection or transition is pending,
 * every interactive control is disabled, and the callbacks re-enable them from the saved purchase
 * flags. Redeemed or bought items stay visible but dimmed to 30% alpha and cannot be clicked.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class StoreSceneController : SceneController
{
	/// <summary>
	/// Length in seconds of every fade and scale tween on this screen. It is also the delay before
	/// InitializeScene re-enables the controls, so input stays off until the fade-in ends.
	/// </summary>
	private const float TRANSITION_TIME = 0.75f;

	/// <summary>
	/// Product id of the ten-continue item. OnRetriveProductsFinised and OnProductPurchased match
	/// purchase SKUs against this value.
	/// </summary>
	public const string Continue10IAPID = "inheritage.continue.10";

	/// <summary>
	/// Product id of the unlimited-continue item. Owning it also counts as owning the ten-continue
	/// item.
	/// </summary>
	public const string ContinueUnlimitedIAPID = "inheritage.continue.unlimited";

	/// <summary>
	/// White tints used as tween targets. AlphaZero is hidden, AlphaOne is fully shown, and
	/// AlphaFade (alpha 0.3) marks an item already redeemed or bought. All three are assigned in
	/// OnEnable, not at declaration.
	/// </summary>
	private Color AlphaZero;

	private Color AlphaOne;

	private Color AlphaFade;

	public RGButton[] Buttons;

	public SpriteRenderer[] Ornaments;

	public MagicCircleUI MainCircle;

	public SpriteRenderer Background;

	public SpriteRenderer DifficultyBackground;

	public RGButton INheritageFBLike;

	public tk2dTextMesh INheritageFBLikeText;

	public RGButton TinkerFBLike;

	public tk2dTextMesh TinkerFBLikeText;

	public RGButton RegaliaFBLike;

	public tk2dTextMesh RegaliaFBLikeText;

	public RGButton IAP10Box;

	public UnitySpriteController IAP10Icon;

	public tk2dTextMesh IAP10Text;

	public RGButton IAPUnlimitedBox;

	public UnitySpriteController IAPUnlimitedIcon;

	public tk2dTextMesh IAPUnlimitedText;

	/// <summary>
	/// Holds which social page the last link click opened ("INheritage", "Tinker" or "Regalia").
	/// OnApplicationPause reads it to grant that page's reward and then clears it.
	/// </summary>
	private string pageName;

	/// <summary>
	/// Subscribes to the billing singleton's setup, product-retrieval and purchase events.
	/// Back_Click unsubscribes them before the scene is left.
	/// </summary>
	private void OnEnable()
	{
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", OnProductPurchased);
		AlphaZero = new Color(1f, 1f, 1f, 0f);
		AlphaOne = Color.white;
		AlphaFade = new Color(1f, 1f, 1f, 0.3f);
	}

	/// <summary>
	/// Starts a store connection only when none exists and none is in progress, and locks every
	/// control until OnBillingConnected or OnRetriveProductsFinised unlocks them again.
	/// </summary>
	private void Start()
	{
		if (!SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectd && !SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectingToServiceInProcess)
		{
			AndroidNative.ShowToastNotification("Connecting to store...", 2);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
			for (int i = 0; i < Buttons.Length; i++)
			{
				Buttons[i].enabled = false;
			}
			INheritageFBLike.enabled = false;
			TinkerFBLike.enabled = false;
			RegaliaFBLike.enabled = false;
			IAP10Box.enabled = false;
			IAPUnlimitedBox.enabled = false;
		}
	}

	/// <summary>
	/// Snaps every element to invisible and disabled, then tweens each one toward full or 30%
	/// alpha. The target depends on the saved flag for that element. For example, if only
	/// Continue10Bought is set, the unlimited box fades to 1 and the ten box fades to 0.3.
	/// </summary>
	public override void InitializeScene()
	{
		base.InitializeScene();
		Background.color = AlphaOne;
		DifficultyBackground.color = AlphaZero;
		// The difficulty backdrop stays inactive while this screen is shown. Back_Click
		// reactivates it so it can cross-fade in.
		DifficultyBackground.gameObject.SetActive(false);
		MainCircle.SpriteController.Alpha = 0f;
		// The circle starts at a scale of 500 by 500. Back_Click later animates it to 200 by 200
		// while leaving.
		MainCircle.SpriteController.Scale = new Vector2(500f, 500f);
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = false;
			Buttons[i].SpriteController.Alpha = 0f;
		}
		for (int j = 0; j < Ornaments.Length; j++)
		{
			Ornaments[j].color = AlphaZero;
		}
		INheritageFBLike.enabled = false;
		INheritageFBLike.SpriteController.Alpha = 0f;
		INheritageFBLikeText.color = AlphaZero;
		TinkerFBLike.enabled = false;
		TinkerFBLike.SpriteController.Alpha = 0f;
		TinkerFBLikeText.color = AlphaZero;
		RegaliaFBLike.enabled = false;
		RegaliaFBLike.SpriteController.Alpha = 0f;
		RegaliaFBLikeText.color = AlphaZero;
		IAP10Box.enabled = false;
		IAP10Box.SpriteController.Alpha = 0f;
		IAP10Icon.Alpha = 0f;
		IAP10Text.color = AlphaZero;
		IAPUnlimitedBox.enabled = false;
		IAPUnlimitedBox.SpriteController.Alpha = 0f;
		IAPUnlimitedIcon.Alpha = 0f;
		IAPUnlimitedText.color = AlphaZero;
		for (int k = 0; k < Buttons.Length; k++)
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)Buttons[k].SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
		}
		for (int l = 0; l < Ornaments.Length; l++)
		{
			SceneUtils.FadeSpriteRenderer(Ornaments[l], 1f, TRANSITION_TIME, EaseType.EaseInQuint);
		}
		SceneUtils.FadeSpriteRenderer((SpriteRenderer)MainCircle.SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
		if (SaveDataManager.PurchaseData.INheritageFBLiked)
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)INheritageFBLike.SpriteController.CachedSprite, 0.3f, TRANSITION_TIME, EaseType.EaseInQuint);
			HOTween.To(INheritageFBLikeText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaFade).Ease(EaseType.EaseInQuint));
		}
		else
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)INheritageFBLike.SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
			HOTween.To(INheritageFBLikeText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaOne).Ease(EaseType.EaseInQuint));
		}
		if (SaveDataManager.PurchaseData.TinkerFBLiked)
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)TinkerFBLike.SpriteController.CachedSprite, 0.3f, TRANSITION_TIME, EaseType.EaseInQuint);
			HOTween.To(TinkerFBLikeText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaFade).Ease(EaseType.EaseInQuint));
		}
		else
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)TinkerFBLike.SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
			HOTween.To(TinkerFBLikeText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaOne).Ease(EaseType.EaseInQuint));
		}
		if (SaveDataManager.PurchaseData.RegaliaFBLiked)
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)RegaliaFBLike.SpriteController.CachedSprite, 0.3f, TRANSITION_TIME, EaseType.EaseInQuint);
			HOTween.To(RegaliaFBLikeText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaFade).Ease(EaseType.EaseInQuint));
		}
		else
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)RegaliaFBLike.SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
			HOTween.To(RegaliaFBLikeText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaOne).Ease(EaseType.EaseInQuint));
		}
		if (SaveDataManager.PurchaseData.ContinueUnlimitedBought)
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAPUnlimitedBox.SpriteController.CachedSprite, 0.3f, TRANSITION_TIME, EaseType.EaseInQuint);
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAPUnlimitedIcon.CachedSprite, 0.3f, TRANSITION_TIME, EaseType.EaseInQuint);
			HOTween.To(IAPUnlimitedText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaFade).Ease(EaseType.EaseInQuint));
		}
		else
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAPUnlimitedBox.SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAPUnlimitedIcon.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
			HOTween.To(IAPUnlimitedText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaOne).Ease(EaseType.EaseInQuint));
		}
		// The ten-continue item counts as used when either product is owned, because the unlimited
		// purchase supersedes it.
		if (SaveDataManager.PurchaseData.ContinueUnlimitedBought || SaveDataManager.PurchaseData.Continue10Bought)
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAP10Box.SpriteController.CachedSprite, 0.3f, TRANSITION_TIME, EaseType.EaseInQuint);
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAP10Icon.CachedSprite, 0.3f, TRANSITION_TIME, EaseType.EaseInQuint);
			HOTween.To(IAP10Text, TRANSITION_TIME, new TweenParms().Prop("color", AlphaFade).Ease(EaseType.EaseInQuint));
		}
		else
		{
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAP10Box.SpriteController.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAP10Icon.CachedSprite, 1f, TRANSITION_TIME, EaseType.EaseInQuint);
			HOTween.To(IAP10Text, TRANSITION_TIME, new TweenParms().Prop("color", AlphaOne).Ease(EaseType.EaseInQuint));
		}
		// When the player arrives from DifficultyScene, the circle is shown at full alpha at once
		// rather than only through the fade.
		if (SceneManager.LastScene == "DifficultyScene")
		{
			MainCircle.SpriteController.Alpha = 1f;
			MainCircle.SetRotation();
		}
		MainCircle.StartFX();
		// After TRANSITION_TIME, all Buttons are enabled. Each extra control is enabled only if
		// its flag is not set, following the same rule as the other unlock points.
		Sequence sequence = new Sequence();
		sequence.AppendInterval(TRANSITION_TIME);
		sequence.AppendCallback(delegate
		{
			for (int i = 0; i < Buttons.Length; i++)
			{
				Buttons[i].enabled = true;
			}
			INheritageFBLike.enabled = !SaveDataManager.PurchaseData.INheritageFBLiked;
			TinkerFBLike.enabled = !SaveDataManager.PurchaseData.TinkerFBLiked;
			RegaliaFBLike.enabled = !SaveDataManager.PurchaseData.RegaliaFBLiked;
			IAP10Box.enabled = !SaveDataManager.PurchaseData.Continue10Bought && !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
			IAPUnlimitedBox.enabled = !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
		});
		sequence.Play();
	}

	/// <summary>
	/// Leaves for DifficultyScene. It unsubscribes the billing events, disables all input, fades
	/// every element to zero and cross-fades the backgrounds. The main circle's scale animation
	/// then loads the next scene.
	/// </summary>
	public void Back_Click()
	{
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
		SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_product_purchased", OnProductPurchased);
		RGSoundManager.PlaySFXOneShot("ButtonCancel");
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = false;
			SceneUtils.FadeSpriteRenderer((SpriteRenderer)Buttons[i].SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		}
		for (int j = 0; j < Ornaments.Length; j++)
		{
			SceneUtils.FadeSpriteRenderer(Ornaments[j], 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		}
		// The backdrop must be active before its fade to 1 starts, because InitializeScene
		// deactivated it.
		DifficultyBackground.gameObject.SetActive(true);
		INheritageFBLike.enabled = false;
		TinkerFBLike.enabled = false;
		RegaliaFBLike.enabled = false;
		IAP10Box.enabled = false;
		IAPUnlimitedBox.enabled = false;
		SceneUtils.FadeSpriteRenderer((SpriteRenderer)INheritageFBLike.SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		HOTween.To(INheritageFBLikeText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaZero).Ease(EaseType.EaseOutQuint));
		SceneUtils.FadeSpriteRenderer((SpriteRenderer)TinkerFBLike.SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		HOTween.To(TinkerFBLikeText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaZero).Ease(EaseType.EaseOutQuint));
		SceneUtils.FadeSpriteRenderer((SpriteRenderer)RegaliaFBLike.SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		HOTween.To(RegaliaFBLikeText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaZero).Ease(EaseType.EaseOutQuint));
		SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAPUnlimitedBox.SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAPUnlimitedIcon.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		HOTween.To(IAPUnlimitedText, TRANSITION_TIME, new TweenParms().Prop("color", AlphaZero).Ease(EaseType.EaseOutQuint));
		SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAP10Box.SpriteController.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer((SpriteRenderer)IAP10Icon.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		HOTween.To(IAP10Text, TRANSITION_TIME, new TweenParms().Prop("color", AlphaZero).Ease(EaseType.EaseOutQuint));
		SceneUtils.FadeSpriteRenderer(Background, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		SceneUtils.FadeSpriteRenderer(DifficultyBackground, 1f, TRANSITION_TIME, EaseType.EaseOutQuint);
		MainCircle.StopFX();
		SceneUtils.FadeSpriteRenderer((SpriteRenderer)MainCircle.Glow.CachedSprite, 0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		// The scene change is driven by this circle animation, so it happens after the fades
		// started above have had TRANSITION_TIME to run.
		MainCircle.AnimateScaleAndLoadScene("DifficultyScene", TRANSITION_TIME, new Vector2(200f, 200f));
		// Saves general data before leaving, which includes continues granted on this screen.
		SaveDataManager.SaveGeneralData();
	}

	/// <summary>
	/// Each like handler runs the connection check first. The link is opened and pageName is set
	/// only if the network is verified. The reward itself is granted later, in OnApplicationPause.
	/// </summary>
	public void INheritageLike_Click()
	{
		base.StartCoroutine(CheckConnection(delegate
		{
			pageName = "INheritage";
			Application.OpenURL("https://www.facebook.com/ExampleGamePage");
		}));
	}

	public void TinkerLike_Click()
	{
		base.StartCoroutine(CheckConnection(delegate
		{
			pageName = "Tinker";
			Application.OpenURL("https://www.facebook.com/ExampleStudioOne");
		}));
	}

	public void RegaliaLike_Click()
	{
		base.StartCoroutine(CheckConnection(delegate
		{
			pageName = "Regalia";
			Application.OpenURL("https://www.facebook.com/ExampleStudioTwo");
		}));
	}

	/// <summary>
	/// Coroutine that locks all controls, marks reachability as pending, and polls it every 0.1 s.
	/// It calls onChecked once if the network is verified, otherwise it shows an alert, and in both
	/// cases it restores the controls from the saved flags.
	/// </summary>
	public IEnumerator CheckConnection(Action onChecked)
	{
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = false;
		}
		INheritageFBLike.enabled = false;
		TinkerFBLike.enabled = false;
		RegaliaFBLike.enabled = false;
		IAP10Box.enabled = false;
		IAPUnlimitedBox.enabled = false;
		AndroidNative.ShowToastNotification("Checking internet connection...", 2);
		InternetReachabilityVerifier.Instance.status = InternetReachabilityVerifier.Status.PendingVerification;
		// The loop runs 101 times. Counters 0 to 99 each wait 0.1 s, so the alert appears after
		// about 10 seconds without verification. On the last pass the status is still checked
		// first, so a late verification still succeeds.
		for (int counter = 0; counter <= 100; counter++)
		{
			if (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
			{
				onChecked();
				break;
			}
			if (counter == 100 && InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
			{
				AndroidNative.showMessage("Alert", "Internet connection not detected, please check your internet connection");
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = true;
		}
		INheritageFBLike.enabled = !SaveDataManager.PurchaseData.INheritageFBLiked;
		TinkerFBLike.enabled = !SaveDataManager.PurchaseData.TinkerFBLiked;
		RegaliaFBLike.enabled = !SaveDataManager.PurchaseData.RegaliaFBLiked;
		IAP10Box.enabled = !SaveDataManager.PurchaseData.Continue10Bought && !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
		IAPUnlimitedBox.enabled = !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
	}

	/// <summary>
	/// If the store is not connected and no connection is in progress, this click only starts
	/// connecting and locks input; the player must click again once connected. If a connection is
	/// already in progress, the purchase request is sent at once.
	/// </summary>
	public void Buy10_Click()
	{
		if (!SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectd && !SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectingToServiceInProcess)
		{
			AndroidNative.ShowToastNotification("Connecting to store...", 2);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
			for (int i = 0; i < Buttons.Length; i++)
			{
				Buttons[i].enabled = false;
			}
			INheritageFBLike.enabled = false;
			TinkerFBLike.enabled = false;
			RegaliaFBLike.enabled = false;
			IAP10Box.enabled = false;
			IAPUnlimitedBox.enabled = false;
		}
		else
		{
			SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase("inheritage.continue.10");
		}
	}

	public void BuyUnlimited_Click()
	{
		if (!SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectd && !SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectingToServiceInProcess)
		{
			AndroidNative.ShowToastNotification("Connecting to store...", 2);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
			for (int i = 0; i < Buttons.Length; i++)
			{
				Buttons[i].enabled = false;
			}
			INheritageFBLike.enabled = false;
			TinkerFBLike.enabled = false;
			RegaliaFBLike.enabled = false;
			IAP10Box.enabled = false;
			IAPUnlimitedBox.enabled = false;
		}
		else
		{
			SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase("inheritage.continue.unlimited");
		}
	}

	/// <summary>
	/// Only the pause transition is handled, not the resume. Opening a page link pauses the app,
	/// and that pause grants one continue for the page named in pageName if it has not already been
	/// rewarded.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			return;
		}
		if (!SaveDataManager.PurchaseData.INheritageFBLiked && pageName == "INheritage")
		{
			SaveDataManager.PurchaseData.INheritageFBLiked = true;
			INheritageFBLike.SpriteController.Alpha = 0.3f;
			INheritageFBLikeText.color = AlphaFade;
			INheritageFBLike.enabled = false;
			// Each page can grant exactly one continue, because its flag is set to true just above
			// and is checked before granting.
			SaveDataManager.GeneralData.CurrentContinue++;
			SaveDataManager.SaveGeneralData();
			SaveDataManager.SavePurchaseData();
		}
		if (!SaveDataManager.PurchaseData.TinkerFBLiked && pageName == "Tinker")
		{
			SaveDataManager.PurchaseData.TinkerFBLiked = true;
			TinkerFBLike.SpriteController.Alpha = 0.3f;
			TinkerFBLikeText.color = AlphaFade;
			TinkerFBLike.enabled = false;
			SaveDataManager.GeneralData.CurrentContinue++;
			SaveDataManager.SaveGeneralData();
			SaveDataManager.SavePurchaseData();
		}
		if (!SaveDataManager.PurchaseData.RegaliaFBLiked && pageName == "Regalia")
		{
			SaveDataManager.PurchaseData.RegaliaFBLiked = true;
			RegaliaFBLike.SpriteController.Alpha = 0.3f;
			RegaliaFBLikeText.color = AlphaFade;
			RegaliaFBLike.enabled = false;
			SaveDataManager.GeneralData.CurrentContinue++;
			SaveDataManager.SaveGeneralData();
			SaveDataManager.SavePurchaseData();
		}
		// Clearing pageName means a later pause, one not caused by a link click, grants nothing.
		pageName = string.Empty;
	}

	/// <summary>
	/// After a successful setup it goes on to product retrieval and leaves the controls locked,
	/// since OnRetriveProductsFinised unlocks them. On failure it alerts the player and unlocks the
	/// controls here.
	/// </summary>
	private void OnBillingConnected(CEvent e)
	{
		BillingResult billingResult = e.data as BillingResult;
		if (billingResult.isSuccess)
		{
			AndroidNative.ShowToastNotification("Connected to store", 2);
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
			return;
		}
		AndroidNative.showMessage("Alert", "Can't connect to store");
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = true;
		}
		INheritageFBLike.enabled = !SaveDataManager.PurchaseData.INheritageFBLiked;
		TinkerFBLike.enabled = !SaveDataManager.PurchaseData.TinkerFBLiked;
		RegaliaFBLike.enabled = !SaveDataManager.PurchaseData.RegaliaFBLiked;
		IAP10Box.enabled = !SaveDataManager.PurchaseData.Continue10Bought && !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
		IAPUnlimitedBox.enabled = !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
	}

	/// <summary>
	/// Walks the owned purchases reported by the store. A product is granted only if its flag is
	/// not yet set, so repeated retrievals do not grant the same product twice.
	/// </summary>
	private void OnRetriveProductsFinised(CEvent e)
	{
		BillingResult billingResult = e.data as BillingResult;
		if (billingResult.isSuccess)
		{
			foreach (GooglePurchaseTemplate purchase in SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.purchases)
			{
				if (purchase.SKU == "inheritage.continue.10" && !SaveDataManager.PurchaseData.Continue10Bought)
				{
					IAP10Box.SpriteController.Alpha = 0.3f;
					IAP10Icon.Alpha = 0.3f;
					IAP10Text.color = AlphaFade;
					AndroidNative.showMessage("Info", "Thank you for your purchase!");
					// Adds ten continues to the current count. For example, 3 becomes 13.
					SaveDataManager.GeneralData.CurrentContinue += 10;
					SaveDataManager.PurchaseData.Continue10Bought = true;
					SaveDataManager.SavePurchaseData();
				}
				else if (purchase.SKU == "inheritage.continue.unlimited" && !SaveDataManager.PurchaseData.ContinueUnlimitedBought)
				{
					IAPUnlimitedBox.SpriteController.Alpha = 0.3f;
					IAPUnlimitedIcon.Alpha = 0.3f;
					IAPUnlimitedText.color = AlphaFade;
					IAP10Box.SpriteController.Alpha = 0.3f;
					IAP10Icon.Alpha = 0.3f;
					IAP10Text.color = AlphaFade;
					AndroidNative.showMessage("Info", "Thank you for your purchase!");
					// Unlimited sets the count to the fixed value 99 instead of adding to it, and
					// it also sets Continue10Bought so the ten-continue item stays locked.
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
		// Runs whether retrieval succeeded or failed, so the controls unlocked by this method
		// always reflect the flags after any grants above.
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = true;
		}
		INheritageFBLike.enabled = !SaveDataManager.PurchaseData.INheritageFBLiked;
		TinkerFBLike.enabled = !SaveDataManager.PurchaseData.TinkerFBLiked;
		RegaliaFBLike.enabled = !SaveDataManager.PurchaseData.RegaliaFBLiked;
		IAP10Box.enabled = !SaveDataManager.PurchaseData.Continue10Bought && !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
		IAPUnlimitedBox.enabled = !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
	}

	/// <summary>
	/// Applies a completed purchase with the same rewards and dimming as OnRetriveProductsFinised,
	/// but without checking the flags first. A failed or cancelled result changes nothing and only
	/// unlocks the controls.
	/// </summary>
	private void OnProductPurchased(CEvent e)
	{
		BillingResult billingResult = e.data as BillingResult;
		if (billingResult.isSuccess)
		{
			if (billingResult.purchase.SKU == "inheritage.continue.10")
			{
				IAP10Box.SpriteController.Alpha = 0.3f;
				IAP10Icon.Alpha = 0.3f;
				IAP10Text.color = AlphaFade;
				AndroidNative.showMessage("Info", "Thank you for your purchase!");
				SaveDataManager.GeneralData.CurrentContinue += 10;
				SaveDataManager.PurchaseData.Continue10Bought = true;
				SaveDataManager.SavePurchaseData();
			}
			else if (billingResult.purchase.SKU == "inheritage.continue.unlimited")
			{
				IAPUnlimitedBox.SpriteController.Alpha = 0.3f;
				IAPUnlimitedIcon.Alpha = 0.3f;
				IAPUnlimitedText.color = AlphaFade;
				IAP10Box.SpriteController.Alpha = 0.3f;
				IAP10Icon.Alpha = 0.3f;
				IAP10Text.color = AlphaFade;
				AndroidNative.showMessage("Info", "Thank you for your purchase!");
				SaveDataManager.GeneralData.CurrentContinue = 99;
				SaveDataManager.PurchaseData.Continue10Bought = true;
				SaveDataManager.PurchaseData.ContinueUnlimitedBought = true;
				SaveDataManager.SavePurchaseData();
			}
		}
		// Re-enables the controls whatever the result, because Buy10_Click and BuyUnlimited_Click
		// leave them as they were while the purchase runs.
		for (int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = true;
		}
		INheritageFBLike.enabled = !SaveDataManager.PurchaseData.INheritageFBLiked;
		TinkerFBLike.enabled = !SaveDataManager.PurchaseData.TinkerFBLiked;
		RegaliaFBLike.enabled = !SaveDataManager.PurchaseData.RegaliaFBLiked;
		IAP10Box.enabled = !SaveDataManager.PurchaseData.Continue10Bought && !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
		IAPUnlimitedBox.enabled = !SaveDataManager.PurchaseData.ContinueUnlimitedBought;
	}

	/// <summary>
	/// The Escape key acts like the back button only while Buttons[0] is enabled. This blocks it
	/// during transitions, store connections and connection checks. Buttons must hold at least one
	/// element.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && Buttons[0].enabled)
		{
			Back_Click();
		}
	}
}
