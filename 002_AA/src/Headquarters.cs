/*
 * A building type that can never be removed. It queues an HQSpecialInit event both when created
 * and after loading, and saves an extra timestamp ahead of the base building data.
 */
using System;

// Token: 0x02000DAD RID: 3501
public class Headquarters : Building
{
	// Token: 0x06006199 RID: 24985 RVA: 0x00438AA4 File Offset: 0x00436CA4
	public override void OnCustomCreation(Player owner, Age age, Building.State initialState, FloorIntVector2 rotation, FloorTileLayer mainBaseLayer, FloorIntVector2 mainBaseCoord, System.Collections.Generic.List<FloorTileLayer> additionalBaseLayers, System.Collections.Generic.List<FloorTileLayer> entranceLayers, bool isFlipped, System.Collections.Generic.List<Flag> presetFlags, bool isConstructionPaused)
	{
		base.OnCustomCreation(owner, age, initialState, rotation, mainBaseLayer, mainBaseCoord, additionalBaseLayers, entranceLayers, isFlipped, presetFlags, isConstructionPaused);
		// Queued after base creation; OnPostDeserialise queues the same event, so it also runs for
		// loaded games.
		base.AddEvent(EntityEvent.Type.HQSpecialInit, 0);
	}

	// Token: 0x0600619A RID: 24986 RVA: 0x00438AC7 File Offset: 0x00436CC7
	public override void OnPostDeserialise()
	{
		base.OnPostDeserialise();
		base.AddEvent(EntityEvent.Type.HQSpecialInit, 0);
	}

	// Token: 0x0600619B RID: 24987 RVA: 0x000052EC File Offset: 0x000034EC
	public override bool CanRemove(out ValidityResultType resultType)
	{
		// Always refuses removal and reports no specific reason.
		resultType = ValidityResultType.None;
		return false;
	}

	// Token: 0x0600619C RID: 24988 RVA: 0x00438AD8 File Offset: 0x00436CD8
	public override bool ProcessAction(int action)
	{
		// Returns true for actions the base handled, and for action 25 when the base did not
		// handle it. In every other case it returns false.
		if (base.ProcessAction(action))
		{
			return true;
		}
		if (action == 25)
		{
			this.botCreationSpecialData.OnBotCreationComplete();
			return true;
		}
		return false;
	}

	// Token: 0x0600619D RID: 24989 RVA: 0x000FFC6B File Offset: 0x000FDE6B
	public override string GetName()
	{
		// A custom name wins when custom meta data exists; otherwise the type's name is used.
		if (this.customMetaData != null)
		{
			return this.customMetaData.name;
		}
		return CustomEnumExt.ToName(this.typeId);
	}

	// Token: 0x0600619E RID: 24990 RVA: 0x00438AF6 File Offset: 0x00436CF6
	public override int Serialise(byte[] buffer, int offset)
	{
		// zzz_lastEmergencyResourceActivationTimestamp is written before base data and read back
		// in the same order; it starts at -1.
		offset = DataEncoder.Encode(this.zzz_lastEmergencyResourceActivationTimestamp, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	// Token: 0x0600619F RID: 24991 RVA: 0x00438B13 File Offset: 0x00436D13
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.zzz_lastEmergencyResourceActivationTimestamp, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	// Token: 0x04006003 RID: 24579
	public BuildingBotCreationSpecialData botCreationSpecialData;

	/// <summary>
	/// The HQ's own store (the Building_Storage_Special component); its items are hidden during the landing.
	/// </summary>
	public BuildingStorageData specialStorageData;

	// Token: 0x04006004 RID: 24580
	private int zzz_lastEmergencyResourceActivationTimestamp = -1;
}
