/// <summary>
/// Base for train cars. Creation links the car to its parent train and takes that train's owner. It
/// then adds storage and a locomotor facing along the starting track, and registers the car on that
/// track. The parent is saved as a uid ahead of the base entity data and resolved after loading.
/// AssignDataComponent keeps a typed reference to the locomotor component.
/// </summary>
public class TrainEntity : Entity
{
    public Train parentTrain { get; protected set; }
    public TrainLocomotorData trainLocomotorData;

    private int ppParentTrainUId;

    public virtual void OnCreation(Train parentTrain, Track initTrack, FloorIntVector2 buildingRotation)
    {
        // parentTrain must be set first because the owner is read from it. The car joins the
        // track's occupiers before base.OnCreation runs last.
        this.parentTrain = parentTrain;
        SetOwner(parentTrain.ownerData.owner);

        CreateStorage();
        CreateTrainLocomotor(initTrack, buildingRotation);

        initTrack.AddOccupyingTrainEntity(this);

        base.OnCreation();
    }

    public override void OnPostDeserialise()
    {
        base.OnPostDeserialise();

        // Unlike the engine's driver lookup, this has no -1 check, so a car saved without a parent
        // asks for uid -1.
        parentTrain = Game.instance.GetEntityByUId<Train>(ppParentTrainUId);
    }

    private void CreateTrainLocomotor(Track track, FloorIntVector2 buildingRotation)
    {
        TrainLocomotorData trainLocomotorData = new TrainLocomotorData();
        CreateDataComponent(trainLocomotorData);

        FloorIntVector2 localDirection = FloorIntVector2.Rotate(buildingRotation, 3);

        //Train trains north (0,-1) by default, so if this track (relative to the building) is going south, the train should face south.
        FloorIntVector2 forwardVector = (localDirection == track.occupierData.rotation) ? FloorIntVector2.SOUTH : FloorIntVector2.NORTH;

        trainLocomotorData.OnCustomCreation(track, forwardVector);
    }

    protected override void AssignDataComponent(EntityDataComponent dataComp)
    {
        base.AssignDataComponent(dataComp);

        // Keeps a typed locomotor reference whenever such a component is assigned, so subclasses
        // can call trainLocomotorData.CustomUpdate directly.
        if (dataComp.typeId == EntityDataComponent.TypeID.Train_Locomotor)
        {
            trainLocomotorData = (TrainLocomotorData)dataComp;
        }
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The parent uid is written before the base entity data, and Deserialise reads it first as
        // well.
        offset = DataEncoder.Encode(parentTrain != null ? parentTrain.uid : -1, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppParentTrainUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
