using UnityEngine;

/// <summary>
/// Base of the screens that sell SP coins (the shop and the results); the store itself is reached
/// through AppDelegate.setup_purchase and get_purchase.
/// </summary>
public class PurchaseBase : MyMonoBehaviour
{
}
