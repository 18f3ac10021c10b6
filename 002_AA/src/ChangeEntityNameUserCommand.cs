/// <summary>
/// Renames any entity found by uid, and gives the focus layer from where that entity sits. Units
/// and buildings report their layer differently, and any other entity type gives no layer. The uid
/// and name are serialised in that order before the base command's fields.
/// </summary>
public class ChangeEntityNameUserCommand : UserCommand {
	public override byte byteTypeId { get { return 57; } set { } }

	int entityUId;
	string name;

	public ChangeEntityNameUserCommand () { }

    public ChangeEntityNameUserCommand (Entity entity, string name) {
		this.entityUId = entity.uid;
		this.name = name;
    }

    public override bool Process () {
		Entity entity = Game.instance.GetEntityByUId<Entity>(this.entityUId);
		if (entity == null) { return false; }

		// The second argument is passed as true on every rename made through this command.
		entity.SetName(this.name, true);

		return true;
	}

	public override FloorTileLayer GetFocusLayer () {
		Entity entity = Game.instance.GetEntityByUId<Entity>(this.entityUId);
		if (entity == null) { return null; }

		// A unit reports its locomotor's current layer and a building reports its main base layer.
		// Other entity types fall through to null.
		if (entity.type == EntityInfo.Type.UNIT) {
			return (entity as Unit).locomotorData.currentLayer;
		} else if (entity.type == EntityInfo.Type.BUILDING) {
			return (entity as Building).occupierData.mainBaseLayer;
		}

		return null;
	}

	public override string ToString () {
		return ReusableData.FormatString("{0} - entityUId: {1}, name: {2}", base.ToString(), this.entityUId, this.name);
	}

	/// <summary>
	/// Deserialise reads the uid and then the name, matching this order.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.entityUId, buffer, offset);
		offset = DataEncoder.Encode(this.name, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.entityUId, buffer, offset);
		offset = DataEncoder.Decode(out this.name, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
