/// <summary>
/// Map-editor tool for one scenario player's start: a click on a free land tile moves that
/// player's start marker there, keeping its facing.
/// </summary>
public class InputScenarioPlayerStartPositionState : InputBaseState
{
    private ScenarioPlayer scenarioPlayer;

    public InputScenarioPlayerStartPositionState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public void SetPlayer(ScenarioPlayer scenarioPlayer)
    {
        this.scenarioPlayer = scenarioPlayer;
    }

    public override void OnLeftMouseDown()
    {
        if (scenarioPlayer == null || currentFloorTileLayer == null || currentFloorTileLayer.occupier != null || currentFloorTileLayer.IsBelowWater())
        {
            return;
        }
        ScenarioPlayerStartMarker startMarker = scenarioPlayer.GetStartMarker();
        FloorIntVector2 rotation = startMarker != null ? startMarker.occupierData.rotation : FloorIntVector2.DEFAULT_ROTATION;
        scenarioPlayer.OnDestroy();
        scenarioPlayer.CreateStartMarker(currentFloorTileLayer, rotation);
    }
}
