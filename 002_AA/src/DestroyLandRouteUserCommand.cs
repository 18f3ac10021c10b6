/// <summary>
/// Destroys a land route by uid. Prepare tags every floor tile layer of the route with this
/// command's prepared uid as pending removal, and Unprepare removes that same uid from each layer.
/// Process asks the game to destroy the route and returns its result.
/// </summary>
public class DestroyLandRouteUserCommand : UserCommand {
    private int roadUId;

    public override byte byteTypeId { get { return 53; } set { } }

    public DestroyLandRouteUserCommand() { }
    public DestroyLandRouteUserCommand(LandRoute road) {
        roadUId = road.uid;
    }

    public override void Prepare() {
        base.Prepare();

        LandRoute route = Game.instance.GetEntityByUId<LandRoute>(roadUId);
        if (route == null) {
            return;
        }

        // Unprepare must see the same preparedCommandUId and the same route layers to clear each
        // tag set here.
        foreach (FloorTileLayer layer in route.layers) {
            layer.AddRemovalPreparedLandRoute(preparedCommandUId);
        }
    }

    public override void Unprepare() {
        base.Unprepare();

        LandRoute route = Game.instance.GetEntityByUId<LandRoute>(roadUId);
        if (route == null) {
            return;
        }

        foreach (FloorTileLayer layer in route.layers) {
            layer.RemoveRemovalPreparedLandRoute(preparedCommandUId);
        }
    }

    public override bool Process() {
        LandRoute route = Game.instance.GetEntityByUId<LandRoute>(roadUId);
        if (route == null) {
            return false;
        }

        return Game.instance.DestroyLandRoute(route, true, true);
    }

    public override FloorTileLayer GetFocusLayer() {
        // The focus is the layer of the route's first flag.
        return Game.instance.GetEntityByUId<LandRoute>(roadUId)?.flag1.layer;
    }

    public override string ToString() {
        return $"{base.ToString()} - routeUId: {roadUId}";
    }

    public override int Serialise(byte[] buffer, int offset) {
        // Only the uid is encoded; the route and its layers are looked up again when the command
        // runs.
        offset = DataEncoder.Encode(roadUId, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out roadUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
