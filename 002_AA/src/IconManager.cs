using System;
using UnityEngine;

/// <summary>
/// The game's icons. The general and worker-state sprites are set on the prefab. An id's icon is
/// the sprite at Resources "Icons/{id type}/{member}" ("Icons/ItemID/LOGS"), per age for a
/// building ("Icons/BuildingID/Lumberjack_Hut_EARLY"); another entity's is found by its kind and
/// type number ("Icons/FLORA/3"). An achievement has an earned and an unearned icon
/// ("Icons/AchievementID/{member}" and "..._Unachieved").
/// </summary>
public class IconManager : MonoBehaviour
{
	public static IconManager instance;

	public Sprite generalTerritorySpr;
	public Sprite generalTraderSpr;
	public Sprite generalBoatSpr;

	public Sprite workerUnitStateDefaultSpr;
	public Sprite workerUnitStateUnknownSpr;
	public Sprite workerUnitStateIdleSpr;
	public Sprite workerUnitStateGoingSpr;
	public Sprite workerUnitStateWorkingSpr;
	public Sprite workerUnitStateComingSpr;

	void Awake()
	{
		instance = this;
	}

	public Sprite GetSpriteIcon(Enum typeId)
	{
		return Load(typeId.GetType().Name + "/" + typeId);
	}

	public Sprite GetSpriteIcon(Enum typeId, Age age)
	{
		return Load(typeId.GetType().Name + "/" + typeId + "_" + age);
	}

	public Sprite GetSpriteIcon(Entity entity)
	{
		Building building = entity as Building;
		if (building != null)
		{
			return GetSpriteIcon(building.typeId, building.age);
		}
		return Load(entity.type + "/" + entity.byteTypeId);
	}

	public Sprite GetAchievedSpriteIcon(AchievementID achievementId)
	{
		return GetSpriteIcon(achievementId);
	}

	public Sprite GetUnachievedSpriteIcon(AchievementID achievementId)
	{
		return Load("AchievementID/" + achievementId + "_Unachieved");
	}

	static Sprite Load(string path)
	{
		return Resources.Load<Sprite>("Icons/" + path);
	}
}
