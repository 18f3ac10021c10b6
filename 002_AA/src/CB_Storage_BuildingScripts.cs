using System.Collections.Generic;
using TypeID = EntityDataComponent.TypeID;

/// <summary>
/// A subclass of BuildingStorageDataInfo for allied resource exchange incoming type.
/// </summary>
public class BuildingStorageAlliedResourceExchangeIncomingDataInfo : BuildingStorageDataInfo
{
	/// <summary>
	/// The base constructor has already set typeId to Building_Storage, and this one overrides it.
	/// Every storage subclass below follows the same pattern.
	/// </summary>
	public BuildingStorageAlliedResourceExchangeIncomingDataInfo()
	{
		typeId = TypeID.Building_Storage_Allied_Resource_Exchange_Incoming;
		storageType = EntityStorageData.StorageType.Allied_Resource_Exchange_Incoming;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for allied resource exchange outgoing type.
/// </summary>
public class BuildingStorageAlliedResourceExchangeOutgoingDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageAlliedResourceExchangeOutgoingDataInfo()
	{
		typeId = TypeID.Building_Storage_Allied_Resource_Exchange_Outgoing;
		storageType = EntityStorageData.StorageType.Allied_Resource_Exchange_Outgoing;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for construction type.
/// </summary>
public class BuildingStorageConstructionDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageConstructionDataInfo()
	{
		typeId = TypeID.Building_Storage_Construction;
		storageType = EntityStorageData.StorageType.Construction;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for construction incoming type.
/// </summary>
public class BuildingStorageConstructionIncomingDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageConstructionIncomingDataInfo()
	{
		typeId = TypeID.Building_Storage_Construction_Incoming;
		storageType = EntityStorageData.StorageType.Construction_Incoming;
	}
}

/// <summary>
/// A subclass of EntityStorageDataInfo for building storage data.
/// </summary>
public class BuildingStorageDataInfo : EntityStorageDataInfo
{
	public bool isStorehouse;
	public bool isAllowedRules;
	public BuildingStorageData.DefaultMode defaultMode;
	
	/// <summary>
	/// The items this storage building will begin its lifetime with, as part of the main world.
	/// </summary>
	public List<ItemStack> startingItems = new List<ItemStack>();

	/// <summary>
	/// Sets typeId only. Each subclass constructor runs after this one, replaces typeId with its
	/// own and sets storageType.
	/// </summary>
	public BuildingStorageDataInfo()
	{
		typeId = TypeID.Building_Storage;
	}

	/// <summary>
	/// These fields come before the EntityStorageDataInfo fields, and Deserialise must keep the
	/// same order. No field is version-checked, so every readable bundle must contain all four.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(isStorehouse, buffer, offset);
		offset = DataEncoder.Encode(isAllowedRules, buffer, offset);
		offset = DataEncoder.Encode(defaultMode, buffer, offset);
		offset = DataEncoder.EncodeList(startingItems, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out isStorehouse, buffer, offset);
		offset = DataEncoder.Decode(out isAllowedRules, buffer, offset);
		offset = DataEncoder.Decode(out defaultMode, buffer, offset);
		// startingItems is read unconditionally. An empty list still takes its place in the
		// stream.
		offset = DataEncoder.DecodeList(out startingItems, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for harbour expedition type.
/// </summary>
public class BuildingStorageHarbourExpeditionDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageHarbourExpeditionDataInfo()
	{
		typeId = TypeID.Building_Storage_Harbour_Expedition;
		storageType = EntityStorageData.StorageType.Harbour_Expedition;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for incoming type.
/// </summary>
public class BuildingStorageIncomingDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageIncomingDataInfo()
	{
		typeId = TypeID.Building_Storage_Incoming;
		storageType = EntityStorageData.StorageType.Incoming;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for outgoing type.
/// </summary>
public class BuildingStorageOutgoingDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageOutgoingDataInfo()
	{
		typeId = TypeID.Building_Storage_Outgoing;
		storageType = EntityStorageData.StorageType.Outgoing;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for production type.
/// </summary>
public class BuildingStorageProductionDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageProductionDataInfo()
	{
		typeId = TypeID.Building_Storage_Production;
		storageType = EntityStorageData.StorageType.Production;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for production incoming type.
/// </summary>
public class BuildingStorageProductionIncomingDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageProductionIncomingDataInfo()
	{
		typeId = TypeID.Building_Storage_Production_Incoming;
		storageType = EntityStorageData.StorageType.Production_Incoming;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for road bridge construction yard type.
/// </summary>
public class BuildingStorageRoadBridgeConstructionYardDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageRoadBridgeConstructionYardDataInfo()
	{
		typeId = TypeID.Building_Storage_Road_Bridge_Construction_Yard;
		storageType = EntityStorageData.StorageType.Road_Bridge_Construction_Yard;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for special/incoming type.
/// </summary>
public class BuildingStorageSpecialDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageSpecialDataInfo()
	{
		typeId = TypeID.Building_Storage_Special;
		storageType = EntityStorageData.StorageType.Incoming; // Using incoming as fallback, techically belongs to Storehouse Type
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for temporary type.
/// </summary>
public class BuildingStorageTemporaryDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageTemporaryDataInfo()
	{
		typeId = TypeID.Building_Storage_Temporary;
		storageType = EntityStorageData.StorageType.Temporary;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for trade ship purchase type.
/// </summary>
public class BuildingStorageTradeShipPurchaseDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageTradeShipPurchaseDataInfo()
	{
		typeId = TypeID.Building_Storage_Trade_Ship_Purchase;
		storageType = EntityStorageData.StorageType.Trade_Ship_Purchase;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for trade ship sale type.
/// </summary>
public class BuildingStorageTradeShipSaleDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageTradeShipSaleDataInfo()
	{
		typeId = TypeID.Building_Storage_Trade_Ship_Sale;
		storageType = EntityStorageData.StorageType.Trade_Ship_Sale;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for transport buffer type.
/// </summary>
public class BuildingStorageTransportBufferDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageTransportBufferDataInfo()
	{
		typeId = TypeID.Building_Storage_Transport_Buffer;
		storageType = EntityStorageData.StorageType.Transport_Buffer;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for transport incoming type.
/// </summary>
public class BuildingStorageTransportIncomingDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageTransportIncomingDataInfo()
	{
		typeId = TypeID.Building_Storage_Transport_Incoming;
		storageType = EntityStorageData.StorageType.Transport_Incoming;
	}
}

/// <summary>
/// A subclass of BuildingStorageDataInfo for transport outgoing type.
/// </summary>
public class BuildingStorageTransportOutgoingDataInfo : BuildingStorageDataInfo
{
	public BuildingStorageTransportOutgoingDataInfo()
	{
		typeId = TypeID.Building_Storage_Transport_Outgoing;
		storageType = EntityStorageData.StorageType.Transport_Outgoing;
	}
}
