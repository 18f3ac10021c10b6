using System.Collections.Generic;

/// <summary>
/// Runs a tutorial scenario for Player.me: the scenario's TutorialBase (made by the creator
/// registered in tutorials under its id) and the segment reached. Advance moves to the next
/// segment and emits "tutorialSegmentAdvanced" (previous, new); the first call enters segment 0
/// with no previous one. Leaving the last segment completes the tutorial. CheckObjectives, each
/// tick, marks the current segment's objectives met by their requirements (a bare Requirement is
/// met at once) and advances an isAutoAdvance segment once all of them are.
/// </summary>
public class TutorialManager2 : ISerialisable
{
	public static readonly Dictionary<ScenarioID, TutorialCreator> tutorials = new Dictionary<ScenarioID, TutorialCreator>();

	TutorialBase tutorial;
	int segmentIndex = -1;

	TutorialManager2()
	{
	}

	public TutorialManager2(TutorialBase tutorial)
	{
		this.tutorial = tutorial;
	}

	public TutorialSegment currentSegment
	{
		get { return segmentIndex >= 0 && segmentIndex < tutorial.segments.Count ? tutorial.segments[segmentIndex] : null; }
	}

	public void Advance()
	{
		TutorialSegment previous = currentSegment;
		if (segmentIndex + 1 >= tutorial.segments.Count)
		{
			Player.me.hasCompletedTutorial = true;
			return;
		}
		segmentIndex++;
		GameEventAggregator.Emit("tutorialSegmentAdvanced", previous, currentSegment);
	}

	public void CheckObjectives()
	{
		TutorialSegment segment = currentSegment;
		if (segment == null || segment.objectives.Count == 0)
		{
			return;
		}
		bool isAllComplete = true;
		foreach (GameObjective objective in segment.objectives)
		{
			objective.isComplete = Requirement.CheckRequirements(Player.me, objective.requirements);
			isAllComplete &= objective.isComplete;
		}
		if (isAllComplete && segment.isAutoAdvance)
		{
			Advance();
		}
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeObj(tutorial, buffer, offset);
		offset = DataEncoder.Encode(segmentIndex, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeObj(out tutorial, buffer, offset);
		offset = DataEncoder.Decode(out segmentIndex, buffer, offset);
		return offset;
	}
}
