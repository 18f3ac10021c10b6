/*
 * Describes one scenario player slot: name, colour, whether it is the human player, AI settings,
 * starting cash, team id and HQ start. The HQ start is held as a floor layer reference plus
 * rotation, or in the map editor as a live start marker; CreateStartMarker turns the reference
 * into a marker and clears it, Serialise turns the marker back into a reference, and OnDestroy
 * removes the marker. OnPostDeserialise resolves the reference through Game.instance.floorData, so
 * that floor data needs to be loaded first.
 */
using UnityEngine;

public class ScenarioPlayer : ISerialisable
{
	public string name;
	public PlayerColourId colourId;
	public bool isPlayer;
	public ScenarioPlayerAIConfig aiConfig;
	public int startingCashMoney;
	public FloorTileLayerRef hqStartingLayerRef;
	/// <summary>
	/// Exists only in the map editor; while set, it rather than hqStartingLayerRef holds the HQ
	/// position and rotation.
	/// </summary>
	private ScenarioPlayerStartMarker startMarker;
	public FloorIntVector2 hqRotation;
	public int networkPlayerID;
	public int teamId; // shouldn't be needed, but safer to include it

	public void OnPostDeserialise()
	{
		if (hqStartingLayerRef != null)
		{
			CreateStartMarker(Game.instance.floorData.GetFloorTileLayerByRef(hqStartingLayerRef), hqRotation);
		}
	}

	public void OnDestroy()
	{
		if (startMarker != null)
		{
			Game.instance.DestroyUtility(startMarker);
		}
	}

	public ScenarioPlayerStartMarker GetStartMarker()
	{
		return startMarker;
	}

	public void CreateStartMarker(FloorTileLayer layer, FloorIntVector2 rotation)
    {
		// Outside the map editor nothing happens and the stored reference is kept.
		if (Game.instance.mode == Game.Mode.MAP_EDITOR)
		{
			// Cleared because the marker now holds the position; Serialise rebuilds the reference
			// from it.
			hqStartingLayerRef = null;
			startMarker = Game.instance.CreateUtility(UtilityID.Scenario_Player_Start_Marker, layer, rotation) as ScenarioPlayerStartMarker;
			// Back-link so the marker can reach this player.
			startMarker.scenarioPlayer = this;
			startMarker.CreateRender();
		}
	}

	public override string ToString()
	{
		return ReusableData.FormatString("ScenarioPlayer[{0}] - isPlayer: {1}", name, isPlayer);
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(name, buffer, offset);
		offset = DataEncoder.Encode(colourId, buffer, offset);
		offset = DataEncoder.Encode(isPlayer, buffer, offset);

		// scenario player refers to start marker, so use it as the source of truth while editing
		if (startMarker != null)
		{
			// Taken from the marker so a moved marker saves its current layer.
			hqStartingLayerRef = startMarker.occupierData.mainBaseLayer.GetRef();
		}
		// With neither a reference nor a marker, null is written.
		offset = DataEncoder.EncodeObj(hqStartingLayerRef != null ? hqStartingLayerRef :
										startMarker != null ? startMarker.occupierData.mainBaseLayer.GetRef() : null,
										buffer, offset);

		// Rotation also comes from the marker when present, otherwise from the stored hqRotation.
		offset = DataEncoder.EncodeRotation(startMarker != null ? startMarker.occupierData.rotation : hqRotation, buffer, offset);
		offset = DataEncoder.EncodeObj(aiConfig, buffer, offset);
		offset = DataEncoder.Encode(startingCashMoney, buffer, offset);
		offset = DataEncoder.Encode(teamId, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
    {
		offset = DataEncoder.Decode(out name, buffer, offset);
		offset = DataEncoder.Decode(out colourId, buffer, offset);
		offset = DataEncoder.Decode(out isPlayer, buffer, offset);
		offset = DataEncoder.DecodeObj(out hqStartingLayerRef, buffer, offset);

		offset = DataEncoder.DecodeRotation(out hqRotation, buffer, offset);

		offset = DataEncoder.DecodeObj(out aiConfig, buffer, offset);

		// some scenarios will not have a config yet
		if (aiConfig == null)
		{
			aiConfig = new ScenarioPlayerAIConfig();
		}

		// Fields missing from older bundles keep their existing value, 0 on a new instance.
		if (SaveGame.currentDeserialiseBundleVersion >= 19)
		{
			offset = DataEncoder.Decode(out startingCashMoney, buffer, offset);
		}

		if (SaveGame.currentDeserialiseBundleVersion >= 1339)
		{
			offset = DataEncoder.Decode(out teamId, buffer, offset);
		}

		return offset;
	}
}
