/*
 * Carries a list of game log entries, each made of an entry type and an entity uid. Process only
 * advances the timestamp by one during live playback. ProcessReplay hands the entries to
 * Game.SetReplayCustomLogs. Each entry serialises as a type byte followed by the uid.
 */
using System.Collections.Generic;

public class DebugGameCustomLogCommand : UserCommand {
	public List<Entry> entries;
	public override byte byteTypeId { get => (byte)UserCommandTypeId.DEBUG_GAME_CUSTOM_LOG; set { } }

	public DebugGameCustomLogCommand() : base() {
	}

	public DebugGameCustomLogCommand(List<Entry> entries) {
		this.entries = entries;
	}

	public override bool Process() {
		if(Game.instance.playbackMode == Game.PlaybackMode.LIVE) {
			timestamp++;
		}

		return true;
	}

	public override void ProcessReplay() {
		Game.instance.SetReplayCustomLogs(entries);
	}

	public override string ToString() {
		return ReusableData.FormatString("{0} - entries: {1}", base.ToString(), entries.PrintInlineList<Entry>());
	}

	public override int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.EncodeList(this.entries, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {

		// Before bundle version 892, a single message string is stored instead. It is read only to
		// move the offset, and entries stays null.
		if(CoreManager.instance.currentDeserialiseBundleVersion >= 892) {
			offset = DataEncoder.DecodeList(out this.entries, buffer, offset);
		} else {
			string message;
			offset = DataEncoder.Decode(out message, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
	}

	public enum EntryType {
		CreateBuilding,
		ForestrCompleteWorking,
	}

	/// <summary>
	/// Serialised as one byte for the type followed by the uid, so EntryType values must fit in a
	/// byte.
	/// </summary>
	public struct Entry : ISerialisable {
		public EntryType type;
		public int uid;

		/// <summary>
		/// Compares both fields. This overload takes an Entry directly and does not override
		/// object.Equals.
		/// </summary>
		public bool Equals(Entry other) {
			return this.type == other.type
				&& this.uid == other.uid
				;
		}

		public int Serialise(byte[] buffer, int offset) {
			offset = DataEncoder.Encode((byte)this.type, buffer, offset);
			offset = DataEncoder.Encode(this.uid, buffer, offset);
			return offset;
		}

		public int Deserialise(byte[] buffer, int offset) {
			{
				byte enumParam;
				offset = DataEncoder.Decode(out enumParam, buffer, offset);
				type = (EntryType)enumParam;
			}
			offset = DataEncoder.Decode(out uid, buffer, offset);
			return offset;
		}
	}
}
