/*
 * Rolls a weighted random free reward, picking an item name and amount by the cumulative
 * percentage band that a roll from 1 to 100 falls into.
 */
using UnityEngine;

public class RewardItemRandomUtil
{
	public class RewardItem
	{
		public string itemName ;
		public int amount ;
	}
	public static RewardItem getFreeRewardItem()
	{
		// The int overload of Range excludes its upper bound, so the roll is 1 to 100 inclusive.
		int value =UnityEngine.Random.Range(1,101);
		// The items take 12, 13, 13 and 12 percent; coins of 100 and 200 take 15 each, and 500,
		// 1000 and 2000 take 5, 3 and 2; diamonds of 1, 2 and 5 take 5, 3 and 2. That is 50+40+10,
		// covering every roll, so the final null is never returned.
		if(value <= 12)
		{
			RewardItem item = new RewardItem();
			item.itemName = "Decelerate";
			item.amount = 1;
			return item;
		}
		else
		if(value <= 25)
		{
			RewardItem item = new RewardItem();
			item.itemName = "RPG";
			item.amount = 1;
			return item;
		}
		else
		if(value <= 38)
		{
			RewardItem item = new RewardItem();
			item.itemName = "Drone";
			item.amount = 1;
			return item;
		}
		else
		if(value <= 50)
		{
			RewardItem item = new RewardItem();
			item.itemName = "Tracking";
			item.amount = 1;
			return item;
		}



		else
		if(value <= 65)
		{
			RewardItem item = new RewardItem();
			item.itemName = "coins";
			item.amount = 100;
			return item;
		}
		else
		if(value <= 80)
		{
			RewardItem item = new RewardItem();
			item.itemName = "coins";
			item.amount = 200;
			return item;
		}
		else
		if(value <= 85)
		{
			RewardItem item = new RewardItem();
			item.itemName = "coins";
			item.amount = 500;
			return item;
		}
		else
		if(value <= 88)
		{
			RewardItem item = new RewardItem();
			item.itemName = "coins";
			item.amount = 1000;
			return item;
		}
		else
		if(value <= 90)
		{
			RewardItem item = new RewardItem();
			item.itemName = "coins";
			item.amount = 2000;
			return item;
		}



		else
		if(value <= 95)
		{
			RewardItem item = new RewardItem();
			item.itemName = "diamonds";
			item.amount = 1;
			return item;
		}
		else
		if(value <= 98)
		{
			RewardItem item = new RewardItem();
			item.itemName = "diamonds";
			item.amount = 2;
			return item;
		}
		else
		if(value <=100)
		{
			RewardItem item = new RewardItem();
			item.itemName = "diamonds";
			item.amount = 5;
			return item;
		}

		return null;
	}
}
