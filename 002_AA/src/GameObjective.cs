using System;
using System.Collections.Generic;

/// <summary>
/// One task of a tutorial segment: the dialogue line that names it in the task list (_Empty for a
/// task the list leaves out) and the requirements that complete it. Setting isComplete raises
/// onComplete or onUncomplete, only when the state changes.
/// </summary>
public class GameObjective : ISerialisable
{
	public TutorialDialogueID dialogueId;
	public List<Requirement> requirements = new List<Requirement>();

	public event Action onComplete;
	public event Action onUncomplete;

	bool complete;

	public bool isComplete
	{
		get { return complete; }
		set
		{
			if (complete == value)
			{
				return;
			}
			complete = value;
			Action handler = complete ? onComplete : onUncomplete;
			if (handler != null)
			{
				handler();
			}
		}
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(dialogueId, buffer, offset);
		offset = DataEncoder.EncodeList(requirements, buffer, offset);
		offset = DataEncoder.Encode(complete, buffer, offset);
		return offset;
	}

	/// <summary>
	/// Restores the state without raising the events.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out dialogueId, buffer, offset);
		offset = DataEncoder.DecodeList(out requirements, buffer, offset);
		offset = DataEncoder.Decode(out complete, buffer, offset);
		return offset;
	}
}
