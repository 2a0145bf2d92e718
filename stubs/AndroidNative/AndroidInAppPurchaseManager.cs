// Stand-in for the Android Native plug-in's Google Play billing (AndroidInAppPurchaseManager,
// BillingResult, AndroidInventory, GooglePurchaseTemplate). The store connects, its inventory
// starts empty, and a purchase answers "not successful". Answers come in the manager's Update,
// after the call has returned, as the plug-in's answers come back from Java. Only a test's own call to AnswerPaidForTest can
// make a purchase succeed.
using System;
using System.Collections.Generic;

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class AndroidInventory
{
	private readonly List<GooglePurchaseTemplate> m_purchases = new List<GooglePurchaseTemplate>();

	public List<GooglePurchaseTemplate> purchases { get { return m_purchases; } }
}

public class BillingResult
{
	public BillingResult(bool isSuccess, GooglePurchaseTemplate purchase)
	{
		this.isSuccess = isSuccess;
		this.purchase = purchase;
	}

	public bool isSuccess { get; private set; }
	public GooglePurchaseTemplate purchase { get; private set; }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	// SKUs whose next purchase a test has declared paid.
	private static readonly HashSet<string> s_paidForTest = new HashSet<string>();

	private readonly AndroidInventory m_inventory = new AndroidInventory();
	private readonly Queue<Action> m_answers = new Queue<Action>();

	public bool IsConnectd { get; private set; }
	public bool IsConnectingToServiceInProcess { get; private set; }
	public AndroidInventory inventory { get { return m_inventory; } }

	/// <summary>Test hook: the next purchase of this SKU succeeds and puts it in the inventory.</summary>
	public static void AnswerPaidForTest(string sku)
	{
		s_paidForTest.Add(sku);
	}

	internal static void ForgetPaidForTest()
	{
		s_paidForTest.Clear();
	}

	public void loadStore()
	{
		IsConnectingToServiceInProcess = true;
		m_answers.Enqueue(() => {
			IsConnectingToServiceInProcess = false;
			IsConnectd = true;
			dispatch("on_billing_setup_finished", new BillingResult(true, null));
		});
	}

	public void retrieveProducDetails()
	{
		m_answers.Enqueue(() => dispatch("on_retrieve_produc_finished", new BillingResult(IsConnectd, null)));
	}

	// Fails unless connected, not already owned (Google Play refuses a second purchase of an
	// owned item) and paid by a test.
	public void purchase(string sku)
	{
		bool paid = IsConnectd && !m_inventory.purchases.Exists(p => p.SKU == sku) && s_paidForTest.Remove(sku);
		GooglePurchaseTemplate bought = new GooglePurchaseTemplate { SKU = sku };
		m_answers.Enqueue(() => {
			if (paid)
				m_inventory.purchases.Add(bought);
			dispatch("on_product_purchased", new BillingResult(paid, bought));
		});
	}

	// Delivers the answers queued so far (after the calls asking for them have returned); answers
	// queued while delivering wait for the next frame. Each is taken off the queue before it runs.
	private void Update()
	{
		for (int n = m_answers.Count; n > 0; n--)
			m_answers.Dequeue()();
	}
}
