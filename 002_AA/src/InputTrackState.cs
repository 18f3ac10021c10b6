using System;
using System.Collections.Generic;

/// <summary>
/// Extends the railway one piece at a time. A click on one of the player's tracks makes it the
/// source; TrackConstructionPanel2UI fills in the proposals for its free end
/// (availableTrackProposals) and sets the one the player picked; this state checks it, reports the
/// bridge span and support height, and places it (the new piece becomes the source) or removes the
/// source.
/// </summary>
public class InputTrackState : InputBaseState
{
    public static event Action<Track> onSourceTrackChanged;
    public static event Action<TrackLandMode> onLandModeChanged;
    public static event Action<float> onUnsupportedBridgeLengthChanged;
    public static event Action<int> onBridgeSupportHeightChanged;

    /// <summary>
    /// Per source piece type and free end of it (NORTH or SOUTH), the pieces that can follow. The
    /// panel writes the placement fields of these objects in place.
    /// </summary>
    public static readonly Dictionary<TrackID, Dictionary<FloorIntVector2, List<TrackProposal>>> availableTrackProposals = CreateTrackProposals();

    public bool isValidTrackPlacement { get; private set; }
    public string currentProposedMessage { get; private set; } = "";
    public float currentUnsupportedBridgeLength { get; private set; }

    private Track sourceTrack;
    private TrackProposal proposedTrack;
    private TrackLandMode currentLandMode = TrackLandMode._NONE;
    private ValidityResult validityResult = new ValidityResult();

    public InputTrackState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {
    }

    public Track GetSourceTrack()
    {
        return sourceTrack;
    }

    public void SetSourceTrack(Track track)
    {
        sourceTrack = track;
        proposedTrack = null;
        isValidTrackPlacement = false;
        currentProposedMessage = "";
        onSourceTrackChanged?.Invoke(track);
    }

    public void SetProposedTrack(TrackProposal proposal)
    {
        proposedTrack = proposal;
        if (proposal.landMode != currentLandMode)
        {
            currentLandMode = proposal.landMode;
            onLandModeChanged?.Invoke(currentLandMode);
        }
        Validate();
    }

    /// <summary>
    /// Orders the proposed piece if it is valid; once the game has made it, it becomes the source.
    /// </summary>
    public void TryPlaceTrack()
    {
        if (sourceTrack == null || proposedTrack == null)
        {
            return;
        }
        Validate();
        if (!isValidTrackPlacement)
        {
            return;
        }
        CreateTrackUserCommand command = new CreateTrackUserCommand(proposedTrack.trackTypeId, proposedTrack.layer, proposedTrack.worldRotation.ToRotationInt(), proposedTrack.direction.ToRotationInt(), proposedTrack.height, proposedTrack.landMode, sourceTrack, proposedTrack.bridgeTypeId);
        command.onProcessed += OnCreateTrackProcessed;
        Game.instance.RecordUserCommand(command, Player.me);
    }

    /// <summary>
    /// Orders the source removed; its remaining neighbour (if any) becomes the source.
    /// </summary>
    public void TryRemoveTrack()
    {
        if (sourceTrack == null || !sourceTrack.CanRemove(out ValidityResultType _))
        {
            return;
        }
        Track removed = sourceTrack;
        Track next = null;
        foreach (Track neighbour in removed.neighbourTrackLocalConnections.Values)
        {
            next = neighbour;
            break;
        }
        Game.instance.RecordUserCommand(new RemoveTrackUserCommand(removed), Player.me);
        SetSourceTrack(next);
    }

    public override void Exit()
    {
        SetSourceTrack(null);
        base.Exit();
    }

    public override void UnInitGame()
    {
        sourceTrack = null;
        proposedTrack = null;
        base.UnInitGame();
    }

    public override void OnLeftMouseDown()
    {
        Track track = currentFloorTileLayer != null ? currentFloorTileLayer.occupier as Track : null;
        if (track != null && !track.IsPreparedEntity() && track.ownerData.owner.IsMe())
        {
            SetSourceTrack(track);
        }
    }

    public override bool Cancel()
    {
        if (sourceTrack == null)
        {
            return true;
        }
        SetSourceTrack(null);
        return false;
    }

    private void OnCreateTrackProcessed(UserCommand command)
    {
        Track created = ((CreateTrackUserCommand)command).createdTrack;
        if (created != null && InputManager.instance.currentInputState == this)
        {
            SetSourceTrack(created);
        }
    }

    /// <summary>
    /// A piece on land must pass the game's track check; on a bridge its span without supports and
    /// the height of its supports must stay within the game's limits (none with unrestricted
    /// elevated rail).
    /// </summary>
    private void Validate()
    {
        isValidTrackPlacement = false;
        currentProposedMessage = "";
        float unsupportedLength = 0f;
        int supportHeight = 0;
        if (sourceTrack != null && proposedTrack != null && proposedTrack.layer != null)
        {
            GlobalInfo globalInfo = Game.instance.codex.globalInfo;
            bool isUnrestricted = Game.instance.isElevatedRailUnrestricted;
            if (proposedTrack.landMode == TrackLandMode.BRIDGE)
            {
                unsupportedLength = GetUnsupportedLengthBehind(sourceTrack) + proposedTrack.trackTypeId.ToInfo().trackLength;
            }
            if (proposedTrack.landMode != TrackLandMode.LAND)
            {
                supportHeight = Math.Max(0, proposedTrack.height - proposedTrack.layer.topHeight);
            }
            if (proposedTrack.landMode == TrackLandMode.LAND)
            {
                isValidTrackPlacement = Game.instance.IsValidTrackPosition(Player.me, proposedTrack.trackTypeId, proposedTrack.worldRotation, sourceTrack, proposedTrack.height, proposedTrack.layer, true, ref validityResult);
                if (!isValidTrackPlacement)
                {
                    currentProposedMessage = validityResult.GetDescription();
                }
            }
            else if (proposedTrack.bridgeTypeId == BridgeID._NONE)
            {
                currentProposedMessage = "No bridge for this track";
            }
            else if (!isUnrestricted && unsupportedLength > globalInfo.maxUnsupportedBridgeLength)
            {
                currentProposedMessage = ReusableData.FormatString("Unsupported length {0} over {1}", unsupportedLength.ToString("0.#"), globalInfo.maxUnsupportedBridgeLength);
            }
            else if (!isUnrestricted && supportHeight > globalInfo.maxBridgeSupportHeight)
            {
                currentProposedMessage = ReusableData.FormatString("Support height {0} over {1}", supportHeight, globalInfo.maxBridgeSupportHeight);
            }
            else
            {
                isValidTrackPlacement = true;
            }
        }
        currentUnsupportedBridgeLength = unsupportedLength;
        onUnsupportedBridgeLengthChanged?.Invoke(unsupportedLength);
        onBridgeSupportHeightChanged?.Invoke(supportHeight);
    }

    /// <summary>
    /// Rail length of the run of unsupported bridge pieces ending at the track.
    /// </summary>
    private static float GetUnsupportedLengthBehind(Track track)
    {
        float length = 0f;
        Track previous = null;
        HashSet<Track> visited = new HashSet<Track>();
        while (track != null && track.landMode == TrackLandMode.BRIDGE && visited.Add(track))
        {
            length += track.GetInfo().trackLength;
            Track next = null;
            foreach (Track neighbour in track.neighbourTrackLocalConnections.Values)
            {
                if (neighbour != previous)
                {
                    next = neighbour;
                    break;
                }
            }
            previous = track;
            track = next;
        }
        return length;
    }

    /// <summary>
    /// Each piece joined by its SOUTH end runs forward (its turn and climb as they are); a sloped
    /// piece joined by its NORTH end runs backward, so it turns the other way and falls. Flat
    /// pieces joined backward repeat another piece's forward shape and are left out.
    /// </summary>
    private static Dictionary<TrackID, Dictionary<FloorIntVector2, List<TrackProposal>>> CreateTrackProposals()
    {
        var proposals = new Dictionary<TrackID, Dictionary<FloorIntVector2, List<TrackProposal>>>();
        foreach (TrackID sourceTypeId in Enum.GetValues(typeof(TrackID)))
        {
            if (sourceTypeId == TrackID._NONE) continue;
            var byEnd = new Dictionary<FloorIntVector2, List<TrackProposal>>();
            foreach (FloorIntVector2 end in new[] { FloorIntVector2.NORTH, FloorIntVector2.SOUTH })
            {
                var list = new List<TrackProposal>();
                foreach (TrackID typeId in Enum.GetValues(typeof(TrackID)))
                {
                    TrackInfo info = TrackInfo.Get(typeId);
                    if (info == null) continue;
                    list.Add(CreateProposal(typeId, info, FloorIntVector2.SOUTH));
                    if (info.endHeightChange != 0)
                    {
                        list.Add(CreateProposal(typeId, info, FloorIntVector2.NORTH));
                    }
                }
                byEnd[end] = list;
            }
            proposals[sourceTypeId] = byEnd;
        }
        return proposals;
    }

    private static TrackProposal CreateProposal(TrackID typeId, TrackInfo info, FloorIntVector2 connectionPoint)
    {
        bool isForward = connectionPoint == FloorIntVector2.SOUTH;
        int turn = isForward ? info.endRotation : FloorIntVector2.ReverseRotationInt(info.endRotation);
        return new TrackProposal
        {
            trackTypeId = typeId,
            localConnectionPoint = connectionPoint,
            worldRotation = FloorIntVector2.DEFAULT_ROTATION,
            directionMode = turn == 1 ? TrackDirectionMode.SMALL_RIGHT : turn == 3 ? TrackDirectionMode.SMALL_LEFT : TrackDirectionMode.STANDARD,
            elevationMode = info.endHeightChange == 0 ? TrackElevationMode.FLAT : isForward ? TrackElevationMode.UP : TrackElevationMode.DOWN,
            heightChange = isForward ? info.endHeightChange : -info.endHeightChange,
        };
    }
}
