/*
 * Connects the game to Unity IAP. It registers a fixed catalogue of non-consumable products,
 * starts purchases on request, and turns each completed purchase into unlocked skins or packages
 * in GameManager. Start calls InitializePurchasing while the static controller is still null; that
 * method builds the catalogue and starts asynchronous initialization. OnInitialized then stores
 * the controller and extension provider in static fields, which later price lookups, ownership
 * checks and purchases all read. Callers choose a skin by SkinType and index, GetProductID turns
 * that pair into a product ID, BuyProductID starts the purchase, and the store answers through
 * ProcessPurchase or OnPurchaseFailed.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

using UnityEngine.SocialPlatforms;

/// <summary>
/// Acts as the IStoreListener handed to UnityPurchasing.Initialize, so the purchasing system calls
/// its OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed methods. The
/// purchasing references are static, so every instance of this component shares one store
/// connection.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	#region Constants

	// Product and Store identifiers declaration
	private static IStoreController m_StoreController;
	/// <summary>
	/// Set only in OnInitialized, together with m_StoreController; IsInitialized needs both to be
	/// non-null. Of the methods here, only RestorePurchases uses it, to fetch the Apple extensions.
	/// </summary>
	private static IExtensionProvider m_StoreExtensionProvider;

	/// <summary>
	/// Identifiers double as the general product ID given to AddProduct and, after ToLower, as the
	/// Google Play ID. For example, "SpinTree.Spring" is sent to Google Play as "spintree.spring"
	/// and to the Apple App Store unchanged.
	/// </summary>
	private static string kProductIDConsumable = "consumable";
	/// <summary>
	/// The starter pack is also checked alongside this ID in CheckNoAdBuyable, so owning either
	/// product counts as owning no-ads there.
	/// </summary>
	private static string kProductID_no_ad = "SpinTree.RemoveAds";
	private static string kProductID_starterPack = "SpinTree.StarterPack";
	/// <summary>
	/// Because this string is already lowercase, ToLower leaves it unchanged and both stores
	/// receive the same ID.
	/// </summary>
	private static string kProductID_christmasPack = "spintree.xmaspack"; // 마지막에 대문자 사용주의 : 2018_8_23
	private static string kProductID_Spring = "SpinTree.Spring";
	private static string kProductID_Summer = "SpinTree.Summer";
	private static string kProductID_Fall = "SpinTree.Fall";
	private static string kProductID_Winter = "SpinTree.Winter";
	/// <summary>
	/// Trunk skin IDs from Spring through NoteTree map to trunk indices 2–31 in GetProductID and to
	/// the same trunkCollect slots in ProcessPurchase. The order of the declarations here does not
	/// matter; the index tables do.
	/// </summary>
	private static string kProductID_Butterfly = "SpinTree.Butterfly";
	private static string kProductID_DimCircle = "SpinTree.DimCircle";
	private static string kProductID_Gem = "SpinTree.Gem";
	private static string kProductID_Gingko = "SpinTree.Gingko";
	private static string kProductID_Icon = "SpinTree.Icon";
	private static string kProductID_Money = "SpinTree.Money";
	private static string kProductID_Real = "SpinTree.Real";
	private static string kProductID_ChristmasTree = "SpinTree.ChristmasTree";
	private static string kProductID_Spikey = "SpinTree.Spikey";
	private static string kProductID_Light = "SpinTree.Light";
	private static string kProductID_GoldXmas = "spintree.goldxmas";
	private static string kProductID_CandyCane = "spintree.candycane";
	private static string kProductID_Mayflower = "spintree.mayflower";
	private static string kProductID_Heart = "spintree.heart";
	private static string kProductID_Fireworks = "spintree.fireworks";
	private static string kProductID_Cat = "spintree.cat";
	private static string kProductID_Cloud = "spintree.cloud";
	private static string kProductID_Lollipop = "spintree.lollipop";
	private static string kProductID_Candle = "spintree.candlelight";
	private static string kProductID_Ribbon = "spintree.ribbon";
	private static string kProductID_GreenXmas = "spintree.greenxmastree";
	private static string kProductID_2017Tree = "spintree.2017tree";
	private static string kProductID_LuckyBag = "spintree.fortune";
	private static string kProductID_Roses_Leave = "spintree.roses";
	private static string kProductID_Block = "spintree.block";
	private static string kProductID_NoteTree = "spintree.notetree";

	/// <summary>
	/// Bud skin IDs from Azalea through Happy2017 map to bud indices 2–18 in GetProductID and to
	/// the same budCollect slots in ProcessPurchase.
	/// </summary>
	private static string kProductID_Azalea = "SpinTree.Azalea";
	private static string kProductID_RedRose = "SpinTree.RedRose";
	private static string kProductID_Sunflower = "SpinTree.Sunflower";
	private static string kProductID_Camellia = "SpinTree.Camellia";
	private static string kProductID_TreeTopper = "SpinTree.TreeTopper";
	private static string kProductID_BlueRose = "spintree.bluerose";
	private static string kProductID_YellowRose = "spintree.yellowrose";
	private static string kProductID_PurpleFlower = "spintree.purpleflower";
	private static string kProductID_OrangeFlower = "spintree.orangeflower";
	private static string kProductID_MorningGlory = "spintree.morningglory";
	private static string kProductID_YellowFlower = "spintree.yellowflower";
	private static string kProductID_RedViolet = "spintree.redviolet";
	private static string kProductID_BlueGrass = "spintree.bluegrass";
	private static string kProductID_Cactus = "spintree.cactus";
	private static string kProductID_GreenStar = "spintree.greentreetopper";
	private static string kProductID_SilverStar = "spintree.silvertreetopper";
	private static string kProductID_Happy2017 = "spintree.2017";

	/// <summary>
	/// These four are reached only through the BOBBLE branch of GetProductID. GetProductPrice
	/// returns before that lookup for BOBBLE, and no Buy method here asks for BOBBLE.
	/// </summary>
	private static string kProductID_Plane = "SpinTree.Azalea";
    private static string kProductID_Sattelite = "SpinTree.RedRose";
    private static string kProductID_UFO = "SpinTree.Sunflower";
	private static string kProductID_Sparrow = "SpinTree.Camellia";

    private static string kProductIDSubscription = "subscription";

    #endregion


    #region InitilizingMethod
    // Use this for initialization
    void Start()
	{
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}

	/// <summary>
	/// Registers every product, then calls UnityPurchasing.Initialize, which returns at once. Until
	/// OnInitialized runs, IsInitialized stays false, so purchases and refreshes made in the
	/// meantime do nothing. The early return keeps a second call from starting another
	/// initialization once the references are set.
	/// </summary>
	public void InitializePurchasing()
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		builder.AddProduct(kProductID_no_ad, ProductType.NonConsumable,
			new IDs {
				{ kProductID_no_ad.ToLower(), GooglePlay.Name},
				{ kProductID_no_ad, AppleAppStore.Name }
			});
		// Continue adding the non-consumable product + starter pack.
		builder.AddProduct(kProductID_starterPack, ProductType.NonConsumable,
			new IDs {
				{ kProductID_starterPack.ToLower(), GooglePlay.Name},
				{ kProductID_starterPack, AppleAppStore.Name }
			});
		// Each product is registered as NonConsumable, so the store keeps reporting ownership.
		// CheckNoAdBuyable reads that ownership through hasReceipt.
		builder.AddProduct(kProductID_christmasPack, ProductType.NonConsumable,
			new IDs {
				{ kProductID_christmasPack.ToLower(), GooglePlay.Name},
				{ kProductID_christmasPack, AppleAppStore.Name }
			});

		// From here through NoteTree are the trunk skins. A product that is not added here cannot
		// be found by products.WithID, so BuyProductID and GetProductPrice would not find it.
		builder.AddProduct(kProductID_Butterfly, ProductType.NonConsumable,
			new IDs {
				{ kProductID_Butterfly.ToLower(), GooglePlay.Name},
				{ kProductID_Butterfly, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_ChristmasTree, ProductType.NonConsumable,
			new IDs {
					{ kProductID_ChristmasTree.ToLower(), GooglePlay.Name},
					{ kProductID_ChristmasTree, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_DimCircle, ProductType.NonConsumable,
			new IDs {
					{ kProductID_DimCircle.ToLower(), GooglePlay.Name},
					{ kProductID_DimCircle, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Fall, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Fall.ToLower(), GooglePlay.Name},
					{ kProductID_Fall, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Gem, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Gem.ToLower(), GooglePlay.Name},
					{ kProductID_Gem, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Gingko, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Gingko.ToLower(), GooglePlay.Name},
					{ kProductID_Gingko, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Icon, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Icon.ToLower(), GooglePlay.Name},
					{ kProductID_Icon, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Light, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Light.ToLower(), GooglePlay.Name},
					{ kProductID_Light, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Money, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Money.ToLower(), GooglePlay.Name},
					{ kProductID_Money, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Real, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Real.ToLower(), GooglePlay.Name},
					{ kProductID_Real, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Spikey, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Spikey.ToLower(), GooglePlay.Name},
					{ kProductID_Spikey, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Spring, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Spring.ToLower(), GooglePlay.Name},
					{ kProductID_Spring, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Summer, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Summer.ToLower(), GooglePlay.Name},
					{ kProductID_Summer, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Winter, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Winter.ToLower(), GooglePlay.Name},
					{ kProductID_Winter, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_GoldXmas, ProductType.NonConsumable,
			new IDs {
					{ kProductID_GoldXmas.ToLower(), GooglePlay.Name},
					{ kProductID_GoldXmas, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_CandyCane, ProductType.NonConsumable,
			new IDs {
					{ kProductID_CandyCane.ToLower(), GooglePlay.Name},
					{ kProductID_CandyCane, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Mayflower, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Mayflower.ToLower(), GooglePlay.Name},
					{ kProductID_Mayflower, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Heart, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Heart.ToLower(), GooglePlay.Name},
					{ kProductID_Heart, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Fireworks, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Fireworks.ToLower(), GooglePlay.Name},
					{ kProductID_Fireworks, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Cat, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Cat.ToLower(), GooglePlay.Name},
					{ kProductID_Cat, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Cloud, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Cloud.ToLower(), GooglePlay.Name},
					{ kProductID_Cloud, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Lollipop, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Lollipop.ToLower(), GooglePlay.Name},
					{ kProductID_Lollipop, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Candle, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Candle.ToLower(), GooglePlay.Name},
					{ kProductID_Candle, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Ribbon, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Ribbon.ToLower(), GooglePlay.Name},
					{ kProductID_Ribbon, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_GreenXmas, ProductType.NonConsumable,
			new IDs {
					{ kProductID_GreenXmas.ToLower(), GooglePlay.Name},
					{ kProductID_GreenXmas, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_2017Tree, ProductType.NonConsumable,
			new IDs {
					{ kProductID_2017Tree.ToLower(), GooglePlay.Name},
					{ kProductID_2017Tree, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_LuckyBag, ProductType.NonConsumable,
			new IDs {
					{ kProductID_LuckyBag.ToLower(), GooglePlay.Name},
					{ kProductID_LuckyBag, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Roses_Leave, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Roses_Leave.ToLower(), GooglePlay.Name},
					{ kProductID_Roses_Leave, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Block, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Block.ToLower(), GooglePlay.Name},
					{ kProductID_Block, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_NoteTree, ProductType.NonConsumable,
			new IDs {
					{ kProductID_NoteTree.ToLower(), GooglePlay.Name},
					{ kProductID_NoteTree, AppleAppStore.Name }
			});

		// From here to the end are the bud skins that GetProductID maps to bud indices 2–18.
		builder.AddProduct(kProductID_Azalea, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Azalea.ToLower(), GooglePlay.Name},
					{ kProductID_Azalea, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_RedRose, ProductType.NonConsumable,
			new IDs {
					{ kProductID_RedRose.ToLower(), GooglePlay.Name},
					{ kProductID_RedRose, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Sunflower, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Sunflower.ToLower(), GooglePlay.Name},
					{ kProductID_Sunflower, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Camellia, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Camellia.ToLower(), GooglePlay.Name},
					{ kProductID_Camellia, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_TreeTopper, ProductType.NonConsumable,
			new IDs {
					{ kProductID_TreeTopper.ToLower(), GooglePlay.Name},
					{ kProductID_TreeTopper, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_BlueRose, ProductType.NonConsumable,
			new IDs {
					{ kProductID_BlueRose.ToLower(), GooglePlay.Name},
					{ kProductID_BlueRose, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_YellowRose, ProductType.NonConsumable,
			new IDs {
					{ kProductID_YellowRose.ToLower(), GooglePlay.Name},
					{ kProductID_YellowRose, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_PurpleFlower, ProductType.NonConsumable,
			new IDs {
					{ kProductID_PurpleFlower.ToLower(), GooglePlay.Name},
					{ kProductID_PurpleFlower, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_OrangeFlower, ProductType.NonConsumable,
			new IDs {
					{ kProductID_OrangeFlower.ToLower(), GooglePlay.Name},
					{ kProductID_OrangeFlower, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_MorningGlory, ProductType.NonConsumable,
			new IDs {
					{ kProductID_MorningGlory.ToLower(), GooglePlay.Name},
					{ kProductID_MorningGlory, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_YellowFlower, ProductType.NonConsumable,
			new IDs {
					{ kProductID_YellowFlower.ToLower(), GooglePlay.Name},
					{ kProductID_YellowFlower, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_RedViolet, ProductType.NonConsumable,
			new IDs {
					{ kProductID_RedViolet.ToLower(), GooglePlay.Name},
					{ kProductID_RedViolet, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_BlueGrass, ProductType.NonConsumable,
			new IDs {
					{ kProductID_BlueGrass.ToLower(), GooglePlay.Name},
					{ kProductID_BlueGrass, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Cactus, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Cactus.ToLower(), GooglePlay.Name},
					{ kProductID_Cactus, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_GreenStar, ProductType.NonConsumable,
			new IDs {
					{ kProductID_GreenStar.ToLower(), GooglePlay.Name},
					{ kProductID_GreenStar, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_SilverStar, ProductType.NonConsumable,
			new IDs {
					{ kProductID_SilverStar.ToLower(), GooglePlay.Name},
					{ kProductID_SilverStar, AppleAppStore.Name }
			});
		builder.AddProduct(kProductID_Happy2017, ProductType.NonConsumable,
			new IDs {
					{ kProductID_Happy2017.ToLower(), GooglePlay.Name},
					{ kProductID_Happy2017, AppleAppStore.Name }
			});

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}
	#endregion


	/// <summary>
	/// Both references are assigned together in OnInitialized, so in practice this reports whether
	/// that callback has run.
	/// </summary>
	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}


	/// <summary>
	/// Public read-only view of IsInitialized, so other components can tell whether the store is
	/// ready.
	/// </summary>
	public bool CheckPurchaser()
	{
		return IsInitialized();
	}


	public void BuyConsumable()
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDConsumable);
	}


	/// <summary>
	/// Buys the no-ads product directly, without the ownership check that BuyNoAd performs first.
	/// </summary>
	public void BuyNonConsumable()
	{
		BuyProductID(kProductID_no_ad);
	}

	/// <summary>
	/// Starts the no-ads purchase only when neither the no-ads product nor the starter pack already
	/// has a receipt.
	/// </summary>
	public void BuyNoAd()
	{
		// CheckNoAdBuyable reads m_StoreController directly, so this relies on initialization
		// having completed.
		if (!CheckNoAdBuyable())
		{
			BuyProductID(kProductID_no_ad);
		}
	}

	// 스타터 팩 구매
	public void BuyStarterPack()
	{
		// The result arrives later in ProcessPurchase, which unlocks the pack's contents through
		// BuyPackage(0).
		BuyProductID(kProductID_starterPack);
	}

	public void BuyChristmasPack()
	{
		BuyProductID(kProductID_christmasPack);
	}

	/// <summary>
	/// idx is the trunk skin index used by GetProductID, where 2–31 are purchasable. Any other
	/// index gives null and the call does nothing.
	/// </summary>
	public void BuyTrunkSkin(int idx)
	{
		string pdID = GetProductID(SkinType.TRUNK, idx);
		// GetProductID returns null for an index it does not map, such as 0 or 1, so no purchase
		// is attempted.
		if (pdID != null)
			BuyProductID(pdID);
	}

	public void BuyBudSkin(int idx)
	{
		// Same pattern as BuyTrunkSkin, with bud indices 2–18.
		string pdID = GetProductID(SkinType.BUD, idx);
		if (pdID != null)
			BuyProductID(pdID);
	}

	public void BuySubscription()
	{
		// Buy the subscription product using its the general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDSubscription);
	}

	/// <summary>
	/// Refreshes GameManager's no-ads state only once the store references exist. It is called from
	/// OnInitialized and from RestorePurchaseManual.
	/// </summary>
	public void RefreshNoAd()
	{
		if (IsInitialized())
		{
			GameManager.instance.GetNoAd();
		}
		else
		{
		}
	}

	/// <summary>
	/// Returns true when the no-ads product or the starter pack has a receipt, meaning no-ads is
	/// already owned. BuyNoAd buys only on false.
	/// </summary>
	public bool CheckNoAdBuyable()
	{
		// Both IDs are registered in InitializePurchasing, so these lookups find products once
		// m_StoreController is set.
		Product product = m_StoreController.products.WithID(kProductID_no_ad);
		Product product2 = m_StoreController.products.WithID(kProductID_starterPack);
		// For example, with no-ads not owned and the starter pack owned: ret starts false, becomes
		// true on the next line, and BuyNoAd skips the purchase.
		bool ret = product.hasReceipt;
		ret = ret || product2.hasReceipt;
		return ret;	
	}

	/// <summary>
	/// Resolves the general ID to a Product and starts the purchase. It does nothing, without any
	/// callback, when the store is not initialized, the ID is unknown, or the product is not
	/// available to purchase. Any exception thrown here is caught and dropped, so callers never see
	/// a failure from this step.
	/// </summary>
	void BuyProductID(string productId)
	{
		// The outcome is reported asynchronously, not returned: success goes to ProcessPurchase
		// and failure to OnPurchaseFailed.
		try
		{
			// If the stores throw an unexpected exception, use try..catch to protect my logic here.
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = m_StoreController.products.WithID(productId);

				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					m_StoreController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
				}
			}
			// Otherwise ...
			else
			{
			}
		}
		// Complete the unexpected exception handling ...
		catch (Exception)
		{
		}
	}


	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... stop restoring.
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases

			// Fetch the Apple store-specific subsystem.
			IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
		}
	}


	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		// Runs right after the references are stored, so IsInitialized is already true inside
		// RefreshNoAd and GetNoAd is called.
		RefreshNoAd ();

	}

	/// <summary>
	/// Only re-runs RefreshNoAd; unlike RestorePurchases, it does not ask the Apple store to
	/// restore transactions.
	/// </summary>
	public void RestorePurchaseManual()
	{
		RefreshNoAd ();
	}

	/// <summary>
	/// Nothing is stored on failure, so IsInitialized stays false. Prices read "offline", and
	/// purchases silently do nothing.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
	}


	/// <summary>
	/// Maps the purchased product ID to one unlock. No-ads calls PurchaseNoAd, the two packs go
	/// through BuyPackage, trunk skins set trunkCollect, and bud skins set budCollect. It then
	/// refreshes the skin locks for whichever skin groups changed. It also runs for purchases the
	/// store delivers again, such as restored ones, and setting the same flag twice is harmless.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// chg marks a trunk skin change and chgBuy marks a bud skin change; each selects a
		// RefreshSkinLock call below.
		bool chg = false;
		bool chgBuy = false;

		// Ordinal string comparison here and the == comparisons below behave the same way, so
		// matching is exact and case-sensitive.
		if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
		{
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductID_no_ad, StringComparison.Ordinal))
		{
			// Passes true here, while the starter pack path in BuyPackage passes false.
			GameManager.instance.PurchaseNoAd(true);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductID_starterPack, StringComparison.Ordinal))
		{
			// The starter pack unlocks both trunk and bud skins, so it sets both refresh flags.
			BuyPackage(0);
			chg = true;
			chgBuy = true;
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductID_christmasPack, StringComparison.Ordinal))
		{
			// The Christmas pack also sets both flags, because BuyPackage(1) unlocks trunk and bud
			// skins.
			BuyPackage(1);
			chg = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Spring)
		{
			// These slot numbers must match GetProductID's TRUNK table, where index 2 maps to
			// Spring. Changing one table without the other would unlock a different skin than the
			// one shown for sale.
			GameManager.instance.trunkCollect[2] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Summer)
		{
			GameManager.instance.trunkCollect[3] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Fall)
		{
			GameManager.instance.trunkCollect[4] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Winter)
		{
			GameManager.instance.trunkCollect[5] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Butterfly)
		{
			GameManager.instance.trunkCollect[6] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_DimCircle)
		{
			GameManager.instance.trunkCollect[7] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Gem)
		{
			GameManager.instance.trunkCollect[8] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Gingko)
		{
			GameManager.instance.trunkCollect[9] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Icon)
		{
			GameManager.instance.trunkCollect[10] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Money)
		{
			GameManager.instance.trunkCollect[11] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Real)
		{
			GameManager.instance.trunkCollect[12] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_ChristmasTree)
		{
			GameManager.instance.trunkCollect[13] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Spikey)
		{
			GameManager.instance.trunkCollect[14] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Light)
		{
			GameManager.instance.trunkCollect[15] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_GoldXmas)
		{
			GameManager.instance.trunkCollect[16] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_CandyCane)
		{
			GameManager.instance.trunkCollect[17] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Mayflower)
		{
			GameManager.instance.trunkCollect[18] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Heart)
		{
			GameManager.instance.trunkCollect[19] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Fireworks)
		{
			GameManager.instance.trunkCollect[20] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Cat)
		{
			GameManager.instance.trunkCollect[21] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Cloud)
		{
			GameManager.instance.trunkCollect[22] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Lollipop)
		{
			GameManager.instance.trunkCollect[23] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Candle)
		{
			GameManager.instance.trunkCollect[24] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Ribbon)
		{
			GameManager.instance.trunkCollect[25] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_GreenXmas)
		{
			GameManager.instance.trunkCollect[26] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_2017Tree)
		{
			GameManager.instance.trunkCollect[27] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_LuckyBag)
		{
			GameManager.instance.trunkCollect[28] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Roses_Leave)
		{
			GameManager.instance.trunkCollect[29] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Block)
		{
			GameManager.instance.trunkCollect[30] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_NoteTree)
		{
			GameManager.instance.trunkCollect[31] = true;
			chg = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Azalea)
		{
			// Bud slots follow GetProductID's BUD table, where index 2 maps to Azalea, through
			// index 18 for Happy2017.
			GameManager.instance.budCollect[2] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_RedRose)
		{
			GameManager.instance.budCollect[3] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Sunflower)
		{
			GameManager.instance.budCollect[4] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Camellia)
		{
			GameManager.instance.budCollect[5] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_TreeTopper)
		{
			GameManager.instance.budCollect[6] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_BlueRose)
		{
			GameManager.instance.budCollect[7] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_YellowRose)
		{
			GameManager.instance.budCollect[8] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_PurpleFlower)
		{
			GameManager.instance.budCollect[9] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_OrangeFlower)
		{
			GameManager.instance.budCollect[10] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_MorningGlory)
		{
			GameManager.instance.budCollect[11] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_YellowFlower)
		{
			GameManager.instance.budCollect[12] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_RedViolet)
		{
			GameManager.instance.budCollect[13] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_BlueGrass)
		{
			GameManager.instance.budCollect[14] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Cactus)
		{
			GameManager.instance.budCollect[15] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_GreenStar)
		{
			GameManager.instance.budCollect[16] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_SilverStar)
		{
			GameManager.instance.budCollect[17] = true;
			chgBuy = true;
		}
		else if (args.purchasedProduct.definition.id == kProductID_Happy2017)
		{
			GameManager.instance.budCollect[18] = true;
			chgBuy = true;
		}

		// Or ... a subscription product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
		{
		}

		// The skin manager may be absent, for example when no skin screen exists. The collect
		// flags are still set above, and only the lock refresh is skipped.
		if (GameManager.instance.skinm != null)
		{
			if (chg)
				GameManager.instance.skinm.RefreshSkinLock(SkinType.TRUNK);
			if (chgBuy)
				GameManager.instance.skinm.RefreshSkinLock(SkinType.BUD);
		}

		// Return a flag indicating wither this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}


	/// <summary>
	/// Nothing is recorded on failure, so no collect flags change and the user can try the purchase
	/// again.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user.
	}


	/// <summary>
	/// idx selects both the contents unlocked and the packageCollect slot. 0 is the starter pack
	/// and 1 is the Christmas pack, as called from ProcessPurchase. Any other value skips the
	/// switch but still sets packageCollect[idx].
	/// </summary>
	private void BuyPackage(int idx)
	{
		switch (idx)
		{
			case 0: // 스타터팩 
				// Trunk slots 2–5 are Spring, Summer, Fall and Winter in GetProductID's table, and
				// bud slot 3 is RedRose.
				GameManager.instance.trunkCollect[2] = true;
				GameManager.instance.trunkCollect[3] = true;
				GameManager.instance.trunkCollect[4] = true;
				GameManager.instance.trunkCollect[5] = true;
				GameManager.instance.budCollect[3] = true;
				// Passes false, unlike the direct no-ads purchase, which passes true.
				GameManager.instance.PurchaseNoAd(false);
			break;
			case 1: // 크리스마스팩
				// Trunk slots 13, 16, 17 and 26 are ChristmasTree, GoldXmas, CandyCane and
				// GreenXmas. Bud slots 6 and 17 are TreeTopper and SilverStar.
				GameManager.instance.trunkCollect[13] = true;
				GameManager.instance.trunkCollect[16] = true;
				GameManager.instance.trunkCollect[17] = true;
				GameManager.instance.trunkCollect[26] = true;
				GameManager.instance.budCollect[6] = true;
				GameManager.instance.budCollect[17] = true;
				break;
		}
		// This is the one purchase path here that calls Save itself; the flags above are set first
		// so they are included in the save.
		GameManager.instance.packageCollect[idx] = true;
		GameManager.instance.Save ();
		// The package panel is closed and the purchase notice shown only when the panel is open at
		// the moment the purchase completes.
		if (UIManager.instance.packageAD.gameObject.activeSelf)
		{
			UIManager.instance.TogglePanel(UIManager.instance.packageAD.gameObject);
			Notice.instance.ShowPurchasePackage(idx);
		}
	}

	/// <summary>
	/// Returns the store's localized price for a skin. BOBBLE gives an empty string. "offline" is
	/// returned when the controller is missing, the index is unmapped, or the store has no such
	/// product.
	/// </summary>
	public string GetProductPrice(SkinType sT, int idx)
	{
		if (sT == SkinType.BOBBLE) return string.Empty;
		// Checks only m_StoreController, not IsInitialized, because the price lookup needs just
		// the controller.
		if (m_StoreController != null)
		{
			string pdID = GetProductID(sT, idx);
			if (pdID != null)
			{
				Product product = m_StoreController.products.WithID(pdID);

				if (product != null)
				{
					return product.metadata.localizedPriceString;
				}
			}
		}
		// Also reached for unmapped indices such as 0 or 1, so the UI shows "offline" for them as
		// well.
		return "offline";
	}

	/// <summary>
	/// Translates a skin type and index into a general product ID, or null when the pair is not
	/// purchasable. Each table starts at index 2. TRUNK covers 2–31, BUD 2–18 and BOBBLE 2–5. For
	/// example, (TRUNK, 13) gives kProductID_ChristmasTree, and (BUD, 1) logs "idx invalid" and
	/// returns null.
	/// </summary>
	public string GetProductID(SkinType sT, int idx)
	{
		// Stays null for any SkinType without a case and for every default branch.
		string pdID = null;
		switch (sT)
		{
			case SkinType.TRUNK:
				switch (idx)
				{
					case 2:
						pdID = kProductID_Spring;
						break;
					case 3:
						pdID = kProductID_Summer;
						break;
					case 4:
						pdID = kProductID_Fall;
						break;
					case 5:
						pdID = kProductID_Winter;
						break;
					case 6:
						pdID = kProductID_Butterfly;
						break;
					case 7:
						pdID = kProductID_DimCircle;
						break;
					case 8:
						pdID = kProductID_Gem;
						break;
					case 9:
						pdID = kProductID_Gingko;
						break;
					case 10:
						pdID = kProductID_Icon;
						break;
					case 11:
						pdID = kProductID_Money;
						break;
					case 12:
						pdID = kProductID_Real;
						break;
					case 13:
						pdID = kProductID_ChristmasTree;
						break;
					case 14:
						pdID = kProductID_Spikey;
						break;
					case 15:
						pdID = kProductID_Light;
						break;
					case 16:
						pdID = kProductID_GoldXmas;
						break;
					case 17:
						pdID = kProductID_CandyCane;
						break;
					case 18:
						pdID = kProductID_Mayflower;
						break;
					case 19:
						pdID = kProductID_Heart;
						break;
					case 20:
						pdID = kProductID_Fireworks;
						break;
					case 21:
						pdID = kProductID_Cat;
						break;
					case 22:
						pdID = kProductID_Cloud;
						break;
					case 23:
						pdID = kProductID_Lollipop;
						break;
					case 24:
						pdID = kProductID_Candle;
						break;
					case 25:
						pdID = kProductID_Ribbon;
						break;
					case 26:
						pdID = kProductID_GreenXmas;
						break;
					case 27:
						pdID = kProductID_2017Tree;
						break;
					case 28:
						pdID = kProductID_LuckyBag;
						break;
					case 29:
						pdID = kProductID_Roses_Leave;
						break;
					case 30:
						pdID = kProductID_Block;
						break;
					case 31:
						pdID = kProductID_NoteTree;
						break;
					default:
						// Only logs; the caller gets null and must check for it, as the Buy
						// methods and GetProductPrice do.
						Debug.Log("idx invalid");
						break;
				}
				break;
			case SkinType.BUD:
				switch (idx)
				{
					case 2:
						pdID = kProductID_Azalea;
						break;
					case 3:
						pdID = kProductID_RedRose;
						break;
					case 4:
						pdID = kProductID_Sunflower;
						break;
					case 5:
						pdID = kProductID_Camellia;
						break;
					case 6:
						pdID = kProductID_TreeTopper;
						break;
					case 7:
						pdID = kProductID_BlueRose;
						break;
					case 8:
						pdID = kProductID_YellowRose;
						break;
					case 9:
						pdID = kProductID_PurpleFlower;
						break;
					case 10:
						pdID = kProductID_OrangeFlower;
						break;
					case 11:
						pdID = kProductID_MorningGlory;
						break;
					case 12:
						pdID = kProductID_YellowFlower;
						break;
					case 13:
						pdID = kProductID_RedViolet;
						break;
					case 14:
						pdID = kProductID_BlueGrass;
						break;
					case 15:
						pdID = kProductID_Cactus;
						break;
					case 16:
						pdID = kProductID_GreenStar;
						break;
					case 17:
						pdID = kProductID_SilverStar;
						break;
					case 18:
						pdID = kProductID_Happy2017;
						break;
					default:
						Debug.Log("idx invalid");
						break;
				}
				break;
			// Bobble indices 2–5 resolve to the four bobble IDs, but GetProductPrice exits for
			// BOBBLE before calling this.
			case SkinType.BOBBLE:
				switch (idx)
				{
					case 2:
						pdID = kProductID_Plane;
						break;
					case 3:
						pdID = kProductID_Sattelite;
						break;
					case 4:
						pdID = kProductID_UFO;
						break;
					case 5:
						pdID = kProductID_Sparrow;
						break;
					default:
						Debug.Log("idx invalid");
						break;
				}
				break;
		}
		// The same tables are mirrored in ProcessPurchase's slot assignments, so adding a product
		// means updating the declarations, InitializePurchasing, this switch and ProcessPurchase
		// together.
		return pdID;
	}
}
