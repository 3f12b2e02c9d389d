/*
 * Keeps the game's ball catalogue and the player's diamond and item balances. Every value is
 * stored as an integer through SecPlayerPrefs.SecurePlayerPrefs, so each call reads and writes
 * persisted values directly. Spending goes through CanBuy then Buy, or CanRandomUnlock then
 * RandomUnlock. Each path deducts diamonds with GiveCurrency and grants the ball with GiveItem,
 * and both raise a static change event carrying the new total. Equipping stores one equipped_<id>
 * flag per ball and clears the others first, so only the chosen ball among ITEM_IDs stays flagged.
 * ITEM_IDs, ITEMs and UNLOCKABLE_BALLs must be kept in step whenever a ball is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace LORVIVIO.Economy
{
	/// <summary>
	/// All members are static, so the class works as one shared store and its instances carry no
	/// state.
	/// </summary>
	public class Economy
	{

		/// <summary>
		/// Each ball pairs the string key used for its balance and equip flag with its diamond
		/// cost; ball1 costs 0, prices then rise by 25 up to ball7 at 150 and by 50 up to ball14 at
		/// 500.
		/// </summary>
		public static Item BALL_1 = 	new Item("ball1", 0);
		public static Item BALL_2 = 	new Item("ball2", 25);
		public static Item BALL_3 = 	new Item("ball3", 50);
		public static Item BALL_4 = 	new Item("ball4", 75);
		public static Item BALL_5 = 	new Item("ball5", 100);
		public static Item BALL_6 = 	new Item("ball6", 125);
		public static Item BALL_7 = 	new Item("ball7", 150);
		public static Item BALL_8 = 	new Item("ball8", 200);
		public static Item BALL_9 = 	new Item("ball9", 250);
		public static Item BALL_10 = 	new Item("ball10", 300);
		public static Item BALL_11 = 	new Item("ball11", 350);
		public static Item BALL_12 = 	new Item("ball12", 400);
		public static Item BALL_13 = 	new Item("ball13", 450);
		public static Item BALL_14 = 	new Item("ball14", 500);
		
		/// <summary>
		/// From ball15 onward every ball costs 500, the same as ball14.
		/// </summary>
		public static Item BALL_15 = 	new Item("ball15", 500);
		public static Item BALL_16 = 	new Item("ball16", 500);
		public static Item BALL_17 = 	new Item("ball17", 500);
		public static Item BALL_18 = 	new Item("ball18", 500);
		public static Item BALL_19 = 	new Item("ball19", 500);
		public static Item BALL_20 = 	new Item("ball20", 500);
		public static Item BALL_21 = 	new Item("ball21", 500);
		public static Item BALL_22 = 	new Item("ball22", 500);
		public static Item BALL_23 = 	new Item("ball23", 500);
		public static Item BALL_24 = 	new Item("ball24", 500);
		public static Item BALL_25 = 	new Item("ball25", 500);
		public static Item BALL_26 = 	new Item("ball26", 500);
		public static Item BALL_27 = 	new Item("ball27", 500);
		public static Item BALL_28 = 	new Item("ball28", 500);
		public static Item BALL_29 = 	new Item("ball29", 500);
		public static Item BALL_30 = 	new Item("ball30", 500);
		public static Item BALL_31 = 	new Item("ball31", 500);
		public static Item BALL_32 = 	new Item("ball32", 500);
		public static Item BALL_33 = 	new Item("ball33", 500);
		public static Item BALL_34 = 	new Item("ball34", 500);
		public static Item BALL_35 = 	new Item("ball35", 500);
		public static Item BALL_36 = 	new Item("ball36", 500);
		public static Item BALL_37 = 	new Item("ball37", 500);
		public static Item BALL_38 = 	new Item("ball38", 500);
		public static Item BALL_39 = 	new Item("ball39", 500);
		public static Item BALL_40 = 	new Item("ball40", 500);
		public static Item BALL_41 = 	new Item("ball41", 500);
		public static Item BALL_42 = 	new Item("ball42", 500);
		public static Item BALL_43 = 	new Item("ball43", 500);
		public static Item BALL_44 = 	new Item("ball44", 500);
		public static Item BALL_45 = 	new Item("ball45", 500);
		public static Item BALL_46 = 	new Item("ball46", 500);
		public static Item BALL_47 = 	new Item("ball47", 500);
		public static Item BALL_48 = 	new Item("ball48", 500);
		public static Item BALL_49 = 	new Item("ball49", 500);
		public static Item BALL_50 = 	new Item("ball50", 500);
		
		
		/// <summary>
		/// Id list walked by UnequippAll and UnlockedBallsCount; it holds the same 50 ids as ITEMs,
		/// and an id missing here would never be cleared on equip or counted as unlocked.
		/// </summary>
		public static List<string> ITEM_IDs = new List<string>
        {
			"ball1","ball2","ball3","ball4","ball5","ball6","ball7","ball8",
			"ball9","ball10","ball11","ball12","ball13","ball14","ball15",
			"ball16","ball17","ball18","ball19","ball20","ball21","ball22",
			"ball23","ball24","ball25","ball26","ball27","ball28","ball29",
			"ball30","ball31","ball32","ball33","ball34","ball35","ball36",
			"ball37","ball38","ball39","ball40","ball41","ball42","ball43",
			"ball44","ball45","ball46","ball47","ball48","ball49","ball50",
        };

		/// <summary>
		/// Lookup table for GetItemByID and the order GetEquippedItemID searches in; AllBallsCount
		/// reports its length, 50.
		/// </summary>
		public static List<Item> ITEMs = new List<Item>
		{
			BALL_1, BALL_2, BALL_3, BALL_4, BALL_5, BALL_6, BALL_7, BALL_8,
			BALL_9, BALL_10, BALL_11, BALL_12, BALL_13, BALL_14, BALL_15,
			BALL_16, BALL_17, BALL_18, BALL_19, BALL_20, BALL_21, BALL_22,
			BALL_23, BALL_24, BALL_25, BALL_26, BALL_27, BALL_28, BALL_29,
			BALL_30, BALL_31, BALL_32, BALL_33, BALL_34, BALL_35, BALL_36,
			BALL_37, BALL_38, BALL_39, BALL_40, BALL_41, BALL_42, BALL_43,
			BALL_44, BALL_45, BALL_46, BALL_47, BALL_48, BALL_49, BALL_50
		};

		/// <summary>
		/// Pool for random unlocks: every ball except ball1 and ball2, so those two are never drawn
		/// and RandomUnlock can return ball1 to mean refusal.
		/// </summary>
		public static List<Item> UNLOCKABLE_BALLs = new List<Item>
		{
			BALL_3, BALL_4, BALL_5, BALL_6, BALL_7, BALL_8,
			BALL_9, BALL_10, BALL_11, BALL_12, BALL_13, BALL_14, BALL_15,
			BALL_16, BALL_17, BALL_18, BALL_19, BALL_20, BALL_21, BALL_22,
			BALL_23, BALL_24, BALL_25, BALL_26, BALL_27, BALL_28, BALL_29,
			BALL_30, BALL_31, BALL_32, BALL_33, BALL_34, BALL_35, BALL_36,
			BALL_37, BALL_38, BALL_39, BALL_40, BALL_41, BALL_42, BALL_43,
			BALL_44, BALL_45, BALL_46, BALL_47, BALL_48, BALL_49, BALL_50
		};
			

        // balon id oznaczajacy default (1)
        public const string BALL_1_ID = "ball1";
        public const string BALL_2_ID = "ball2";
        public const string BALL_3_ID = "ball3";
		public const string BALL_4_ID = "ball4";
		public const string BALL_5_ID = "ball5";
		public const string BALL_6_ID = "ball6";
		public const string BALL_7_ID = "ball7";
		public const string BALL_8_ID = "ball8";
		public const string BALL_9_ID = "ball9";
		public const string BALL_10_ID = "ball10";
		public const string BALL_11_ID = "ball11";
		public const string BALL_12_ID = "ball12";
		public const string BALL_13_ID = "ball13";
		public const string BALL_14_ID = "ball14";
		public const string BALL_15_ID = "ball15";
		public const string BALL_16_ID = "ball16";
		public const string BALL_17_ID = "ball17";
		public const string BALL_18_ID = "ball18";
		public const string BALL_19_ID = "ball19";
		public const string BALL_20_ID = "ball20";
		public const string BALL_21_ID = "ball21";
		public const string BALL_22_ID = "ball22";
		public const string BALL_23_ID = "ball23";
		public const string BALL_24_ID = "ball24";
		public const string BALL_25_ID = "ball25";
		public const string BALL_26_ID = "ball26";
		public const string BALL_27_ID = "ball27";
		public const string BALL_28_ID = "ball28";
		public const string BALL_29_ID = "ball29";
		public const string BALL_30_ID = "ball30";
		public const string BALL_31_ID = "ball31";
		public const string BALL_32_ID = "ball32";
		public const string BALL_33_ID = "ball33";
		public const string BALL_34_ID = "ball34";
		public const string BALL_35_ID = "ball35";
		public const string BALL_36_ID = "ball36";
		public const string BALL_37_ID = "ball37";
		public const string BALL_38_ID = "ball38";
		public const string BALL_39_ID = "ball39";
		public const string BALL_40_ID = "ball40";
		public const string BALL_41_ID = "ball41";
		public const string BALL_42_ID = "ball42";
		public const string BALL_43_ID = "ball43";
		public const string BALL_44_ID = "ball44";
		public const string BALL_45_ID = "ball45";
		public const string BALL_46_ID = "ball46";
		public const string BALL_47_ID = "ball47";
		public const string BALL_48_ID = "ball48";
		public const string BALL_49_ID = "ball49";
		public const string BALL_50_ID = "ball50";

		/// <summary>
		/// Same value as BALL_2_ID, so any balance kept under this id is ball2's balance, and that
		/// ball is outside UNLOCKABLE_BALLs.
		/// </summary>
		public const string FACEBOOK_BALL_ID = "ball2";
		/// <summary>
		/// Flat diamond price of one random unlock whatever the cost of the ball drawn; read
		/// through GetRandomUnlockPrice.
		/// </summary>
		public const int RANDOM_UNLOCK_PRICE = 200;


		//event
		//event handlers to self
		public delegate void ItemBalanceChanged(string itemID, int amount);
		/// <summary>
		/// Raised by GiveItem after the write, with the total read back from storage rather than
		/// the delta; giving 1 to a ball at 0 sends (id, 1).
		/// </summary>
		public static event ItemBalanceChanged OnItemBalanceChanged;
		
		public delegate void CurrencyBalanceChaged(int amount);
		/// <summary>
		/// Raised by GiveCurrency with the new diamond total, so spending 100 from 120 sends 20.
		/// </summary>
		public static event CurrencyBalanceChaged OnCurrencyBalanceChanged;




		/// <summary>
		/// Diamonds live under the single key diamonds_c; every price check compares against this
		/// value.
		/// </summary>
		public static int GetCurrencyBalance()
		{
			return SecPlayerPrefs.SecurePlayerPrefs.GetInt ("diamonds_c");
		}


		/// <summary>
		/// Adds a signed amount, and purchases pass a negative cost. No bounds are applied here, so
		/// callers check affordability first through CanBuy or CanRandomUnlock.
		/// </summary>
		public static void GiveCurrency( int amount)
		{
			SecPlayerPrefs.SecurePlayerPrefs.SetInt ("diamonds_c", GetCurrencyBalance() + amount);

			//event
			if(OnCurrencyBalanceChanged != null)OnCurrencyBalanceChanged (GetCurrencyBalance());
		}


		/// <summary>
		/// An item's balance is stored under its bare id as key; a ball counts as owned wherever
		/// this is above 0.
		/// </summary>
		public static int GetItemBalance( string itemID)
		{
			return SecPlayerPrefs.SecurePlayerPrefs.GetInt (itemID);
		}


		/// <summary>
		/// Reads the stored count, writes it back plus amount, then raises the event with the
		/// re-read total; Buy and RandomUnlock only ever pass 1.
		/// </summary>
		public static void GiveItem( string itemID, int amount)
		{
			SecPlayerPrefs.SecurePlayerPrefs.SetInt (itemID, GetItemBalance( itemID) + amount);

			//event
			if(OnItemBalanceChanged != null)OnItemBalanceChanged (itemID, GetItemBalance( itemID));
		}


		/// <summary>
		/// Unknown ids get int.MaxValue, which no balance can meet, so a cost check on them fails
		/// instead of treating the item as free.
		/// </summary>
		public static int GetItemCost( string itemID)
		{
			if (GetItemByID (itemID) == null) {
				//item nie istnieje
				return int.MaxValue;
			}

			return GetItemByID (itemID).cost;
		}


		/// <summary>
		/// Checks affordability only, not ownership. With 120 diamonds, ball5 at 100 returns true
		/// and ball8 at 200 returns false.
		/// </summary>
		public static bool CanBuy( string itemID)
		{
			if (GetItemByID (itemID) == null) {
				//item nie istnieje
				return false;
			}

			if (GetItemByID(itemID).cost <= GetCurrencyBalance()) {
				return true;
			} else {
				return false;
			}
		}


		/// <summary>
		/// Does nothing when CanBuy fails. Otherwise it charges before granting, so the currency
		/// event fires before the item event; with 120 diamonds and ball5, the balance becomes 20
		/// and ball5 goes from 0 to 1.
		/// </summary>
		public static void Buy( string itemID)
		{
			if (!CanBuy (itemID))
				return;

			GiveCurrency (-GetItemCost (itemID));
			GiveItem (itemID, 1);
		}


		/// <summary>
		/// Clears the flag of every id in ITEM_IDs before setting this one, so afterwards only this
		/// ball reads as equipped; ownership is not checked here.
		/// </summary>
		public static void EquipItem(string itemID)
		{
			UnequippAll ();

			SecPlayerPrefs.SecurePlayerPrefs.SetInt (string.Format ("equipped_{0}", itemID), 1);
		}

		/// <summary>
		/// A flag counts as set for any stored value above 0.
		/// </summary>
		public static bool IsItemEquipped(string itemID)
		{
			return 	SecPlayerPrefs.SecurePlayerPrefs.GetInt (string.Format ("equipped_{0}", itemID)) > 0 ? true : false;

		}


		/// <summary>
		/// Returns the first equipped ball in ITEMs order, or null when no flag is set, so callers
		/// must handle null.
		/// </summary>
		public static string GetEquippedItemID()
		{
			foreach (Item i in ITEMs) {
				if (IsItemEquipped (i.itemID))
					return i.itemID;
			}

			return null;
		}

		/// <summary>
		/// Linear search over ITEMs that returns null for an unknown id; the callers in this class
		/// test for that null before reading cost.
		/// </summary>
		private static Item GetItemByID(string itemID)
		{
            return ITEMs.Where(i => (i.itemID == itemID)).FirstOrDefault();
		}

		/// <summary>
		/// Writes 0 to all 50 equip keys, one storage write each.
		/// </summary>
		private static void UnequippAll()
		{
			foreach (string itemID in ITEM_IDs) {
				SecPlayerPrefs.SecurePlayerPrefs.SetInt (string.Format ("equipped_{0}", itemID), 0);
			}
		}

		public static int GetRandomUnlockPrice()
		{
			return RANDOM_UNLOCK_PRICE;
		}

		/// <summary>
		/// Allowed only while at least one ball in UNLOCKABLE_BALLs has balance 0 or less and
		/// diamonds cover RANDOM_UNLOCK_PRICE; with three locked balls, 250 diamonds gives true and
		/// 150 gives false.
		/// </summary>
		public static bool CanRandomUnlock()
		{
			//czy gracz nie odblokowal wszystkich itemow
			// lub czy wogole sa jakies totalnie zablokowane
			var i = UNLOCKABLE_BALLs.Where (b => GetItemBalance(b.itemID) <= 0).Count();

			if (i <= 0) {
				//nie ma wcale zablokowanych
				return false;
			}

			if (GetCurrencyBalance () >= GetRandomUnlockPrice ()) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Draws one still-locked ball uniformly without granting or charging anything. It needs at
		/// least one locked ball: UnityEngine.Random.Range(int, int) excludes its max, so three
		/// candidates give index 0, 1 or 2, and an empty pool would leave no valid index.
		/// </summary>
		public static string GetRandomUnlockBall()
		{
			List<Item> itemsToRandom = UNLOCKABLE_BALLs.Where (b => GetItemBalance (b.itemID) <= 0).ToList();


			Item equipBall = itemsToRandom[UnityEngine.Random.Range (0, itemsToRandom.Count)];

			return equipBall.itemID;
		}


		/// <summary>
		/// Returns BALL_1_ID when the unlock is refused; ball1 is never in the pool, so that value
		/// marks a refusal. Otherwise it grants a random locked ball, then deducts the flat price,
		/// so the item event fires before the currency event.
		/// </summary>
		public static string RandomUnlock()
		{
			if (!CanRandomUnlock ())
				return BALL_1_ID;


			List<Item> itemsToRandom = UNLOCKABLE_BALLs.Where (b => GetItemBalance (b.itemID) <= 0).ToList();


			Item unlockedBall = itemsToRandom[UnityEngine.Random.Range (0, itemsToRandom.Count)];

			GiveItem (unlockedBall.itemID, 1);
			GiveCurrency (-GetRandomUnlockPrice ());
			return unlockedBall.itemID;
		}

		/// <summary>
		/// Same checks and flat charge as RandomUnlock(), but grants the id given by the caller;
		/// that id is not checked against the pool or for being locked.
		/// </summary>
		public static string RandomUnlock(string randomBallID)
		{
			if (!CanRandomUnlock ())
				return BALL_1_ID;


			GiveItem (randomBallID, 1);
			GiveCurrency (-GetRandomUnlockPrice ());
			return randomBallID;
		}


		public static int AllBallsCount()
		{
			return ITEMs.Count;
		}

		/// <summary>
		/// Counts every id in ITEM_IDs with balance above 0, including ball1 and ball2, which are
		/// outside UNLOCKABLE_BALLs.
		/// </summary>
		public static int UnlockedBallsCount()
		{
			int result = 0;
			foreach (string itemID in ITEM_IDs) {
				if (GetItemBalance (itemID) > 0)
					result++;
			}

			return result;
		}


	}



	/// <summary>
	/// Mutable holder of a ball's storage key and diamond cost; the catalogue lists share these
	/// instances, so changing cost on one changes it in every list that holds it.
	/// </summary>
	public class Item
	{
		public string itemID;
		public int cost;

		public Item(string itemID, int cost)
		{
			this.itemID = itemID;
			this.cost = cost;
		}
	}
}
