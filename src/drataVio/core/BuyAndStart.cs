using System;
using drataVio.models;
using drataVio.models.types;

namespace drataVio.core
{
	/// <summary>
	/// Helper logic used by popups to buy resources and/or enter battles / build.
	/// </summary>
	public static class BuyAndStart
	{
		private const double COINS_PER_HOUR = 12;

		private const double COINS_PER_SECOND = (COINS_PER_HOUR / 3600.0);

		/// <summary>
		/// Calculates how much the player needs to pay if he doesn't have enough resources in stock.
		/// </summary>
		/// <param name="required">The given resources he needs (with current trade average).</param>
		/// <returns>The coin cost.</returns>
		/// <exception cref="System.ArgumentException">Given only money needs to be bigger than 0</exception>
		public static int GetCoinsForCost(Ware required)
		{
			// Only a pure money cost is accepted. Any other ware throws.
			if (required.arms != 0 || required.car != 0 || required.cig != 0 || required.tech != 0)
			{
				throw new ArgumentException("required = " + required);
			}
			return GetCoinsForMoney(required.money);
		}

		/// <summary>
		/// Calculates how much money the player needs to pay for the needed amount if he doesn't have enough.
		/// </summary>
		/// <param name="required">The given amount of money he needs.</param>
		/// <returns>The coin cost.</returns>
		public static int GetCoinsForMoney(int required)
		{
			Ware availableStock = Models.town.wares;
			if (required <= availableStock.money)
			{
				return 0;
			}
			// Dividing by a per-hour rate gives hours, not seconds. Missing 4000 at the 2000 floor
			// is 2 hours, which costs 24 coins.
			double seconds = (required - availableStock.money) / GetMoneyPerHour();
			return (int)Math.Ceiling(seconds * COINS_PER_HOUR);
		}

		/// <summary>
		/// Calculates the Moneybuildingproduction including the average ressources transformed to money.
		/// </summary>
		/// <returns>The Moneybuildingproduction including ressources transformed to money.</returns>
		public static double GetMoneyPerHour()
		{
			var maxProduction = Models.town.maxProduction;

			double moneyPerHour = maxProduction["money"];
			// Each other ware's full production is valued at its trade average and added as money.
			moneyPerHour += maxProduction["arms"] * Models.con.tradeWares["arms"].average;
			moneyPerHour += maxProduction["car"] * Models.con.tradeWares["car"].average;
			moneyPerHour += maxProduction["cig"] * Models.con.tradeWares["cig"].average;
			moneyPerHour += maxProduction["tech"] * Models.con.tradeWares["tech"].average;

			// The floor caps the coin price of missing money. Production worth 1500 per hour is
			// still treated as 2000.
			if (moneyPerHour < 2000)
			{
				moneyPerHour = 2000;
			}

			return moneyPerHour;
		}

		/// <summary>
		/// Calculates the coin cost for the given remaining time.
		/// </summary>
		/// <param name="seconds">The remaining time in seconds to complete/build a structure or.</param>
		/// <returns>The Coincosts for Time.</returns>
		public static int GetCoinsForTime(double seconds)
		{
			if (seconds <= 0)
			{
				return 0;
			}
			// 600 seconds costs 2 coins. Any positive time, even one second, costs at least 1
			// coin.
			return (int)Math.Ceiling(seconds * COINS_PER_SECOND);
		}
	}
}
