/*
 * Describes one item requirement (an item type and a quantity) and provides static helpers over
 * lists of them. The helpers copy lists, turn them into RunningCost entries, check that a
 * building's incoming storage holds enough, ask the owner to supply the items, and consume them. A
 * caller checks with HasCosts or requests goods with DemandCosts before SpendCosts removes the
 * items. A cost serialises as a type byte, the item id, then the quantity, and Deserialise must
 * read them in that same order.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
public class Cost : ISerialisable
{
	public Cost Clone()
	{
		return new Cost
		{
			type = this.type,
			itemTypeId = this.itemTypeId,
			quantity = this.quantity
		};
	}

	/// <summary>
	/// Returns a new list of copies, so editing the result leaves the source Cost objects
	/// unchanged.
	/// </summary>
	public static List<Cost> CloneCosts(List<Cost> costs)
	{
		List<Cost> newCosts = new List<Cost>();
		for (int i = 0; i < costs.Count; i++)
		{
			newCosts.Add(costs[i].Clone());
		}
		return newCosts;
	}

	public static List<RunningCost> CreateRunningCosts(List<Cost> costs)
	{
		List<RunningCost> newCosts = new List<RunningCost>();
		for (int i = 0; i < costs.Count; i++)
		{
			newCosts.Add(new RunningCost
			{
				cost = costs[i].Clone()
			});
		}
		return newCosts;
	}

	public static bool CheckCost(Player player, Cost cost)
	{
		bool enoughResources = false;
		return enoughResources;
	}

	/// <summary>
	/// Stops at the first cost that is not met; an empty list returns true.
	/// </summary>
	public static bool HasCosts(Player player, List<Cost> costs)
	{
		for (int i = 0; i < costs.Count; i++)
		{
			bool flag = !Cost.CheckCost(player, costs[i]);
			if (flag)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Each cost is spent on its own and its result is discarded, so a shortfall on one cost does
	/// not stop the others from being consumed.
	/// </summary>
	public static void SpendCosts(Player player, Building building, List<Cost> costs, string message)
	{
		for (int i = 0; i < costs.Count; i++)
		{
			Cost.SpendCost(player, building, costs[i], message);
		}
	}

	/// <summary>
	/// Walks the building's incoming stored items from last to first and consumes matching ones
	/// until the quantity is met. It returns true only when exactly that many were consumed. For
	/// example, a cost of 3 wood with 2 stored consumes both and returns false.
	/// </summary>
	private static bool SpendCost(Player player, Building building, Cost cost, string message)
	{
		bool flag = cost.type != Cost.Type.ITEM;
		bool result;
		if (flag)
		{
			result = false;
		}
		else
		{
			int amountRequired = cost.quantity;
			// The shared temp list is cleared first because it may still hold items from another
			// caller.
			ReusableData.tempItems.Clear();
			building.incomingStorageData.GetAllStoredItems(ReusableData.tempItems);
			int i = ReusableData.tempItems.Count;
			while (i-- > 0)
			{
				bool flag2 = amountRequired <= 0;
				if (flag2)
				{
					break;
				}
				Item item = ReusableData.tempItems[i];
				bool flag3 = item.typeId != cost.itemTypeId;
				if (!flag3)
				{
					building.ConsumeItem(item);
					amountRequired--;
				}
			}
			bool flag4 = amountRequired == 0;
			result = flag4;
		}
		return result;
	}

	/// <summary>
	/// Only ITEM costs can pass. A cost passes when the stored amount is at least the quantity, so
	/// 5 stored against a cost of 5 passes.
	/// </summary>
	public static bool CheckCost(Building building, Cost cost)
	{
		bool flag = cost.type != Cost.Type.ITEM;
		bool result;
		if (flag)
		{
			result = false;
		}
		else
		{
			bool flag2 = building.incomingStorageData.GetStoredAmountOfItem(cost.itemTypeId) < cost.quantity;
			if (flag2)
			{
				result = false;
			}
			else
			{
				result = true;
			}
		}
		return result;
	}

	public static bool HasCosts(Building building, List<Cost> costs)
	{
		for (int i = 0; i < costs.Count; i++)
		{
			bool flag = !Cost.CheckCost(building, costs[i]);
			if (flag)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Sums quantities regardless of item type, so 2 wood and 3 stone give 5.
	/// </summary>
	public static int GetTotalAmount(List<Cost> costs)
	{
		int total = 0;
		for (int i = costs.Count - 1; i >= 0; i--)
		{
			total += costs[i].quantity;
		}
		return total;
	}

	/// <summary>
	/// Each cost becomes a demand to the building's owner for that item and quantity, with the
	/// building as the requester.
	/// </summary>
	public static void DemandCosts(Building building, List<Cost> costs, ItemDemandBase.SourceType sourceType)
	{
		for (int i = costs.Count - 1; i >= 0; i--)
		{
			Cost cost = costs[i];
			building.ownerData.owner.DemandItem(building, cost.itemTypeId, cost.quantity, sourceType, -1);
		}
	}

	/// <summary>
	/// Builds new Cost objects from production requirements, mapping amount to quantity; type keeps
	/// its default value, ITEM.
	/// </summary>
	public static List<RunningCost> CreateRunningCosts(List<BuildingProductionRequirement> requirements)
	{
		List<RunningCost> list = new List<RunningCost>();
		for (int i = 0; i < requirements.Count; i++)
		{
			list.Add(new RunningCost
			{
				cost = new Cost
				{
					itemTypeId = requirements[i].itemTypeId,
					quantity = requirements[i].amount
				}
			});
		}
		return list;
	}

	public static string GetDebugText(List<Cost> costs)
	{
		string text = "";
		for (int i = 0; i < costs.Count; i++)
		{
			Cost cost = costs[i];
			bool flag = cost.type == Cost.Type.ITEM;
			if (flag)
			{
				text = text + cost.quantity.ToString() + "x " + cost.itemTypeId.ToName();
			}
			bool flag2 = i != costs.Count - 1;
			if (flag2)
			{
				text += ", ";
			}
		}
		return text;
	}

	public override string ToString()
	{
		return string.Format("(quantity:{0}x {1}", this.quantity, this.itemTypeId);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode((byte)this.type, buffer, offset);
		offset = DataEncoder.Encode(this.itemTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.quantity, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		byte typeTemp;
		offset = DataEncoder.Decode(out typeTemp, buffer, offset);
		this.type = (Cost.Type)typeTemp;
		offset = DataEncoder.Decode(out this.itemTypeId, buffer, offset);
		offset = DataEncoder.Decode(out this.quantity, buffer, offset);
		return offset;
	}

	[JsonIgnore]
	public Cost.Type type;

	public ItemID itemTypeId;

	public int quantity;

	public enum Type
	{
		ITEM
	}
}
