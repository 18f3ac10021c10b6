/*
 * A farm animal tied to an owning building and, optionally, a parent structure. OnCustomCreation
 * sets ownership, creates the locomotor and scatters the start position around it before base
 * creation runs. Save data stores the state, the two entity uids and a movement timestamp.
 * OnPostDeserialise turns the uids back into references once all entities exist.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class Animal : Entity
{
	public override byte byteTypeId
	{
		get
		{
			return (byte)this.typeId;
		}
		set
		{
			this.typeId = (AnimalID)value;
		}
	}

	public Animal.State state { get; protected set; }

	public Building ownerBuilding { get; private set; }

	public Structure parentStructure { get; private set; }

	public void OnCustomCreation(Building ownerBuilding, Structure parentStructure, FloorTileLayer layer)
	{
		this.ownerBuilding = ownerBuilding;
		this.parentStructure = parentStructure;
		this.SetOwner(ownerBuilding.ownerData.owner);
		this.CreateLocomotor(layer, FloorIntVector2.DEFAULT_ROTATION);
		// The random roll is divided by 100 and multiplied by 10000, which scales it by 100. A
		// cow's roll of 25 moves it 2500 units; other animals use a range of 40, which allows up
		// to 4000 units per axis.
		int maxOffset;
		bool flag = this.typeId == AnimalID.COW;
		if (flag)
		{
			maxOffset = 25;
			// The x and y offsets pass different seed arguments, uid+10 and uid+20.
			this.locomotorData.pos2.x += (float)this.ownerBuilding.ownerData.owner.GetRandomRange(-maxOffset, maxOffset, this.uid + 10) / 100f * 10000f;
			this.locomotorData.pos2.y += (float)this.ownerBuilding.ownerData.owner.GetRandomRange(-maxOffset, maxOffset, this.uid + 20) / 100f * 10000f;
		}
		else
		{
			maxOffset = 40;
			this.locomotorData.pos2.x += (float)this.ownerBuilding.ownerData.owner.GetRandomRange(-maxOffset, maxOffset, this.uid + 10) / 100f * 10000f;
			this.locomotorData.pos2.y += (float)this.ownerBuilding.ownerData.owner.GetRandomRange(-maxOffset, maxOffset, this.uid + 20) / 100f * 10000f;
		}
		base.OnCreation();
	}

	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		this.ownerBuilding = Game.instance.GetEntityByUId<Building>(this.ppOwnerBuildingUId);
		// A uid of -1 is what Serialise writes when there is no parent structure.
		bool flag = this.ppStructureUId > -1;
		if (flag)
		{
			this.parentStructure = Game.instance.GetEntityByUId<Structure>(this.ppStructureUId);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void SetState(Animal.State newState)
	{
		this.state = newState;
	}

	public void AssignField(AnimalField animalField)
	{
	}

	public void HeadToField()
	{
	}

	public override void ReachDestination()
	{
		// Both branches end with the state set to IDLE.
		bool flag = this.state == Animal.State.GOING_TO_FIELD;
		if (flag)
		{
			this.SetState(Animal.State.IDLE);
		}
		else
		{
			this.state = Animal.State.IDLE;
		}
	}

	public override string ToString()
	{
		return "[Animal(" + this.uid.ToString() + ") state:" + this.state.ToString() + "]";
	}

	/// <summary>
	/// The field order here must match Deserialise; the base entity data follows these fields.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode((byte)this.state, buffer, offset);
		offset = DataEncoder.Encode((this.ownerBuilding != null) ? this.ownerBuilding.uid : -1, buffer, offset);
		offset = DataEncoder.Encode((this.parentStructure != null) ? this.parentStructure.uid : -1, buffer, offset);
		offset = DataEncoder.Encode(this.nextMovementTimestamp, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		byte stateTemp;
		offset = DataEncoder.Decode(out stateTemp, buffer, offset);
		this.state = (Animal.State)stateTemp;
		offset = DataEncoder.Decode(out this.ppOwnerBuildingUId, buffer, offset);
		// Saves from bundle versions before 52 carry no structure uid, so that read is skipped.
		bool flag = Game.instance.currentBundleVersion >= 52;
		if (flag)
		{
			offset = DataEncoder.Decode(out this.ppStructureUId, buffer, offset);
		}
		else
		{
			this.ppStructureUId = -1;
		}
		offset = DataEncoder.Decode(out this.nextMovementTimestamp, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	/// <summary>
	/// Holds the owner building uid between Deserialise and OnPostDeserialise.
	/// </summary>
	private int ppOwnerBuildingUId;

	private int ppStructureUId;

	private int nextMovementTimestamp = -1;

	public AnimalID typeId;

	public enum State
	{
		IDLE,
		GOING_TO_FIELD,
		GRAZING
	}
}
