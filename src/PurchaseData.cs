/*
 * Persisted purchase and like flags, bound to one device through UniqueID.
 */
using UnityEngine;

public class PurchaseData
{
	public string UniqueID = string.Empty;
	public bool Continue10Bought;
	public bool ContinueUnlimitedBought;
	public bool INheritageFBLiked;
	public bool TinkerFBLiked;
	public bool RegaliaFBLiked;
	};
