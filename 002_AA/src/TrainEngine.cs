/// <summary>
/// A locomotive car that, on creation, makes a driver unit parented to itself and may rename the
/// train after that driver. The driver is saved as a uid after the base data and resolved after
/// loading. ReachDestination only sets a flag. The next CustomUpdate first advances the locomotor,
/// then calls DockAtStation(null) on the parent train and clears the flag.
/// </summary>
public class TrainEngine : TrainEntity
{
    public Unit driverUnit { get; protected set; }
    public TrainEngineID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (TrainEngineID)value; } }

    /// <summary>
    /// -1 means no driver, matching what Serialise writes when driverUnit is null.
    /// </summary>
    private int ppDriverUnitUId = -1;
    private bool hasReachedTarget;

    public override void OnCreation(Train parentTrain, Track initTrack, FloorIntVector2 buildingRotation)
    {
        base.OnCreation(parentTrain, initTrack, buildingRotation);

        TrainEngineInfo info = GetInfo<TrainEngineInfo>();
        // The driver is placed on the starting track's main base layer with the engine's owner,
        // which base.OnCreation has already set from the parent train.
        driverUnit = Game.instance.CreateUnit(info.driverUnitTypeId, initTrack.occupierData.mainBaseLayer, ownerData.owner, null);
        driverUnit.SetParentEntity(this);

        // Renaming is skipped when the player set a name. Otherwise the localised
        // "EntityNameFormat" combines the driver's short name with the current train name.
        if (!parentTrain.HasCustomName())
        {
            parentTrain.SetName(ReusableData.FormatString(I2.Loc.LocalizationManager.GetTranslation("EntityNameFormat"), driverUnit.GetShortName(), parentTrain.GetName()), false);
        }
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();
        if (ppDriverUnitUId > -1)
        {
            driverUnit = Game.instance.GetEntityByUId<Unit>(ppDriverUnitUId);
        }
    }

    public override bool CreateRender()
    {
        // The driver's render is created only when the engine's own render succeeded.
        if (base.CreateRender())
        {
            if (driverUnit != null)
            {
                driverUnit.CreateRender();
            }
            return true;
        }
        return false;
    }

    public void CustomUpdate(float speed)
    {
        trainLocomotorData.CustomUpdate(speed);

        // Docking is deferred from ReachDestination to the update, so it happens after this tick's
        // movement.
        if (hasReachedTarget)
        {
            parentTrain.DockAtStation(null);
            hasReachedTarget = false;
        }
    }

    public override void ReachDestination()
    {
        hasReachedTarget = true;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Base data comes first, then the driver uid, and Deserialise reads them in the same
        // order.
        offset = base.Serialise(buffer, offset);

        offset = DataEncoder.Encode(driverUnit != null ? driverUnit.uid : -1, buffer, offset);

        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = base.Deserialise(buffer, offset);

        offset = DataEncoder.Decode(out ppDriverUnitUId, buffer, offset);

        return offset;
    }
}
