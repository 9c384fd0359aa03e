using UnityEngine;

/// <summary>
/// The player's wallet, on the object "Shop". Pickups, quest rewards and hold-ups change Coins,
/// SaveLoad saves and restores it, and CoinCount shows it.
/// </summary>
public class Shop : MonoBehaviour {
public int Coins;
}
