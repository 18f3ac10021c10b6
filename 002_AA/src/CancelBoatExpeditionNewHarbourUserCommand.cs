using System.Collections.Generic;

/// <summary>
/// Cancels a transport boat's pending new-harbour expedition. Process resolves the boat by uid,
/// returns false if it is gone, and otherwise calls CancelNewHarbour and reports success.
/// GetFocusLayer gives the boat's current layer. This class's Serialise writes only the boat uid.
/// The nested VehicleStopRef type has its own encoding of a stop's uid, its building uid and its
/// item-type sets.
/// </summary>
public class CancelBoatExpeditionNewHarbourUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Cancel_Boat_Expedition_New_Harbour; set { } }

	//FIELDS
	private int boatUId;
	
	/// <summary>
	/// Holds a vehicle stop by uid together with its item filters, kept as sets of item types that
	/// compare with ItemIDComparer.
	/// </summary>
	private class VehicleStopRef : ISerialisable
	{
		public int uid;
		public int buildingUId;
		public HashSet<ItemID> bannedFullItemTypeIds = new HashSet<ItemID>(ItemIDComparer.instance);
		public HashSet<ItemID> bannedExceptStorageItemTypeIds = new HashSet<ItemID>(ItemIDComparer.instance);
		/// <summary>
		/// These two sets start null, unlike the others, which is why they are encoded and decoded
		/// with the nullable variants.
		/// </summary>
		public HashSet<ItemID> allowedFullItemTypeIds;
		public HashSet<ItemID> allowedOnlyStorageItemTypeIds;
		public HashSet<ItemID> doesntAcceptItemAtAllHash = new HashSet<ItemID>(ItemIDComparer.instance);
		public HashSet<ItemID> isBannedExceptForStorageHash = new HashSet<ItemID>(ItemIDComparer.instance);

		/// <summary>
		/// Fields are written in declaration order, and Deserialise must read them in exactly that
		/// order because the buffer holds no field tags.
		/// </summary>
		public int Serialise(byte[] buffer, int offset)
		{
			offset = DataEncoder.Encode(this.uid, buffer, offset);
			offset = DataEncoder.Encode(this.buildingUId, buffer, offset);
			offset = DataEncoder.Encode(this.bannedFullItemTypeIds, buffer, offset);
			offset = DataEncoder.Encode(this.bannedExceptStorageItemTypeIds, buffer, offset);
			offset = DataEncoder.EncodeNullable(this.allowedFullItemTypeIds, buffer, offset);
			offset = DataEncoder.EncodeNullable(this.allowedOnlyStorageItemTypeIds, buffer, offset);
			offset = DataEncoder.Encode(this.doesntAcceptItemAtAllHash, buffer, offset);
			offset = DataEncoder.Encode(this.isBannedExceptForStorageHash, buffer, offset);

			return offset;
		}

		/// <summary>
		/// Every field is an out argument here, so the sets created by the field initialisers are
		/// replaced by the decoded ones.
		/// </summary>
		public int Deserialise(byte[] buffer, int offset)
        {
			offset = DataEncoder.Decode(out this.uid, buffer, offset);
			offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);
			offset = DataEncoder.Decode(out this.bannedFullItemTypeIds, buffer, offset);
			offset = DataEncoder.Decode(out this.bannedExceptStorageItemTypeIds, buffer, offset);
			offset = DataEncoder.DecodeNullable(out this.allowedFullItemTypeIds, buffer, offset);
			offset = DataEncoder.DecodeNullable(out this.allowedOnlyStorageItemTypeIds, buffer, offset);
			offset = DataEncoder.Decode(out this.doesntAcceptItemAtAllHash, buffer, offset);
			offset = DataEncoder.Decode(out this.isBannedExceptForStorageHash, buffer, offset);

			return offset;
        }
	}

	#region CONSTRUCT
	public CancelBoatExpeditionNewHarbourUserCommand() { }
	public CancelBoatExpeditionNewHarbourUserCommand(TransportBoat boat)
	{
		this.boatUId = boat.uid;
	}
	#endregion

	public override bool Process()
	{
		//Get
		TransportBoat boat = Game.instance.GetEntityByUId<TransportBoat>(this.boatUId);

		//Validate
		if (boat == null)
		{
			return false;
		}

		//Clear future task etc.
		boat.CancelNewHarbour();

		return true;
	}

	public override FloorTileLayer GetFocusLayer()
	{
		// Looks the uid up as a Boat rather than a TransportBoat; returns null if it no longer
		// exists.
		return Game.instance.GetEntityByUId<Boat>(this.boatUId)?.boatLocomotorData.currentLayer;
	}

	public override string ToString()
	{
		return ReusableData.FormatString(
			"{0} - " +
			"boatUId: {1}",
			base.ToString(),
			this.boatUId);
	}

	#region ISerialisable
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.boatUId, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.boatUId, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
