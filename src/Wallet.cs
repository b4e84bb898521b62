using UnityEngine;

/// <summary>
/// The player's two balances: shells (InGameCoins), earned and spent inside a level, and sand
/// dollars (PurchasedCoins), kept with the user. GameDatabase loads PurchasedCoins when a user is
/// chosen and writes it back on each save.
/// </summary>
public class Wallet
{
	static Wallet s_wallet = null;

	float inGameCoins = 0;
	float purchasedCoins = 0;

	public static Wallet Instance
	{
		get
		{
			if (s_wallet == null)
			{
				s_wallet = new Wallet();
			}
			return s_wallet;
		}
	}

	/// <summary>
	/// Shells; LevelState sets the level's starting amount.
	/// </summary>
	public float InGameCoins
	{
		get { return inGameCoins; }
		set { inGameCoins = value; }
	}

	/// <summary>
	/// Sand dollars. A change is stored with the current user at once (so a switch of user before
	/// the next save keeps it) and marks the game database for saving.
	/// </summary>
	public float PurchasedCoins
	{
		get { return purchasedCoins; }
		set
		{
			if (purchasedCoins == value)
			{
				return;
			}
			purchasedCoins = value;
			GameDatabase.Instance.UserDB.SetFloatValue("yellowstripedgoatfish", value * GameDatabase.c_CurrencyConvert);
			GameDatabase.Instance.Save(false);
		}
	}

	public float TotalCoins
	{
		get { return inGameCoins + purchasedCoins; }
	}

	/// <summary>
	/// True when the shells cover the amount; an exact balance is enough.
	/// </summary>
	public bool HasFunds(int amount)
	{
		return inGameCoins >= amount;
	}

	public void Spend(float amount)
	{
		inGameCoins -= amount;
	}
}
