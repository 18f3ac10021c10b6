/*
 * Runs a player's tutorial as a chain of objectives. Each check inspects the player's buildings
 * and residences, replaces every met objective with the ones that follow it, and records it as
 * complete. OnCreation must run first, because it stores the player that CheckCurrentObjectives
 * reads and seeds the first objective. The onCurrentObjectivesRefreshed event fires after seeding
 * and after any check that changed the active list. Serialise and Deserialise write and read the
 * two lists in the same order.
 */
using System;
using System.Collections.Generic;
public class TutorialManager : ISerialisable
{
	/// <summary>
	/// Objectives currently open. A met objective is removed from here and its type is appended to
	/// completeTypes.
	/// </summary>
	public List<TutorialObjective.Type> activeTypes = new List<TutorialObjective.Type>();

	public List<TutorialObjective.Type> completeTypes = new List<TutorialObjective.Type>();

	public Player player;

	public event Action onCurrentObjectivesRefreshed;

	public void OnCreation(Player player)
	{
		this.player = player;
		// The chain starts at BUILD_RESIDENCE. The event fires here only for handlers subscribed
		// before this call.
		activeTypes.Add(TutorialObjective.Type.BUILD_RESIDENCE);
		if (this.onCurrentObjectivesRefreshed != null)
		{
			this.onCurrentObjectivesRefreshed();
		}
	}

	public void CompleteType(TutorialObjective.Type type)
	{
		// There is no duplicate check, so a type completed twice is listed twice.
		completeTypes.Add(type);
	}

	public void CheckCurrentObjectives()
	{
		bool flag = false;
		// Walks backwards so RemoveAt(num) never shifts entries still to be visited. Successors
		// are appended past the current index, so they are not tested until the next call.
		// Example: with [BUILD_WELL] met, the list becomes [BUILD_LUMBERJACK, BUILD_SAWMILL], and
		// neither is checked in this pass.
		for (int num = activeTypes.Count - 1; num >= 0; num--)
		{
			TutorialObjective.Type type = activeTypes[num];
			switch (type)
			{
			case TutorialObjective.Type.BUILD_HEADQUARTERS:
			{
				// Met as soon as any Colony_Ship building exists, whatever its state.
				if (!player.buildings.Exists((Building _b) => _b.typeId == BuildingID.Colony_Ship))
				{
					break;
				}
				activeTypes.RemoveAt(num);
				activeTypes.Add(TutorialObjective.Type.BUILD_RESIDENCE);
				CompleteType(type);
				flag = true;
				break;
			}
			case TutorialObjective.Type.BUILD_PATH:
			{
				Building building = player.buildings.Find((Building _b) => _b.typeId == BuildingID.Colony_Ship);
				break;
			}
			case TutorialObjective.Type.BUILD_RESIDENCE:
				// Needs at least three entries in player.residences.
				if (player.residences.Count >= 3)
				{
					activeTypes.RemoveAt(num);
					activeTypes.Add(TutorialObjective.Type.BUILD_WELL);
					CompleteType(type);
					flag = true;
				}
				break;
			case TutorialObjective.Type.BUILD_WELL:
				// Only wells in the ACTIVE state count, and one is enough.
				if (player.buildings.FindAll((Building _b) => _b.typeId == BuildingID.Well && _b.state == Building.State.ACTIVE).Count >= 1)
				{
					activeTypes.RemoveAt(num);
					activeTypes.Add(TutorialObjective.Type.BUILD_LUMBERJACK);
					activeTypes.Add(TutorialObjective.Type.BUILD_SAWMILL);
					CompleteType(type);
					flag = true;
				}
				break;
			case TutorialObjective.Type.BUILD_LUMBERJACK:
				if (player.buildings.FindAll((Building _b) => _b.typeId == BuildingID.Lumberjack_Hut && _b.state == Building.State.ACTIVE).Count >= 1)
				{
					activeTypes.RemoveAt(num);
					// Lumberjack and sawmill run in parallel, and BUILD_FOOD_SOURCE is added only
					// by whichever finishes last. If both are met in one pass, the sawmill sits
					// later in the list and is handled first, sees the lumberjack still open and
					// adds nothing. The lumberjack case then adds the food objective once.
					if (!activeTypes.Contains(TutorialObjective.Type.BUILD_SAWMILL))
					{
						activeTypes.Add(TutorialObjective.Type.BUILD_FOOD_SOURCE);
					}
					CompleteType(type);
					flag = true;
				}
				break;
			case TutorialObjective.Type.BUILD_SAWMILL:
				if (player.buildings.FindAll((Building _b) => _b.typeId == BuildingID.Sawmill && _b.state == Building.State.ACTIVE).Count >= 1)
				{
					activeTypes.RemoveAt(num);
					if (!activeTypes.Contains(TutorialObjective.Type.BUILD_LUMBERJACK))
					{
						activeTypes.Add(TutorialObjective.Type.BUILD_FOOD_SOURCE);
					}
					CompleteType(type);
					flag = true;
				}
				break;
			case TutorialObjective.Type.BUILD_FOOD_SOURCE:
				// One active building of any of the four food types is enough.
				if (player.buildings.FindAll((Building _b) => (_b.typeId == BuildingID.Fishing_Hut || _b.typeId == BuildingID.Wheat_Farm || _b.typeId == BuildingID.Sheep_Farm || _b.typeId == BuildingID.Cow_Farm) && _b.state == Building.State.ACTIVE).Count >= 1)
				{
					activeTypes.RemoveAt(num);
					activeTypes.Add(TutorialObjective.Type.BUILD_WATCHTOWER);
					CompleteType(type);
					flag = true;
				}
				break;
			case TutorialObjective.Type.BUILD_WATCHTOWER:
				if (player.buildings.FindAll((Building _b) => _b.typeId == BuildingID.Watchtower && _b.state == Building.State.ACTIVE).Count >= 1)
				{
					activeTypes.RemoveAt(num);
					activeTypes.Add(TutorialObjective.Type.HAVE_FUN_1);
					activeTypes.Add(TutorialObjective.Type.HAVE_FUN_2);
					activeTypes.Add(TutorialObjective.Type.HAVE_FUN_3);
					CompleteType(type);
					flag = true;
				}
				break;
			}
		}
		// Subscribers are told once per call, however many objectives advanced.
		if (flag && this.onCurrentObjectivesRefreshed != null)
		{
			this.onCurrentObjectivesRefreshed();
		}
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(activeTypes, buffer, offset);
		offset = DataEncoder.Encode(completeTypes, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		// The player is not part of the stream, so this restores the lists only.
		offset = DataEncoder.Decode(out activeTypes, buffer, offset);
		offset = DataEncoder.Decode(out completeTypes, buffer, offset);
		return offset;
	}
}
