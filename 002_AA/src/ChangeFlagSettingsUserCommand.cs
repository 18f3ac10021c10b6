using System.Collections.Generic;

/// <summary>
/// Replaces all transport item rules on a flag with four sets of item type ids. There are two
/// blacklists and two whitelists, and Process passes all four together in one call. The command
/// holds its own copies of the sets from construction onward. Serialise writes the flag uid and the
/// four sets in a fixed order, and Deserialise reads them in that order with no version checks.
/// </summary>
public class ChangeFlagSettingsUserCommand : UserCommand {
	public override byte byteTypeId { get { return 117; } set { } }

	/// <summary>
	/// Stays -1 when the constructor gets a null flag, so that uid is what Process later looks up.
	/// </summary>
	int flagUId = -1;

	HashSet<ItemID> blacklistItemTypeIdHash;
	HashSet<ItemID> blacklistExcStorageItemTypeIdHash;

	HashSet<ItemID> whitelistItemTypeIdHash;
	HashSet<ItemID> whitelistStorageOnlyItemTypeIdHash;
	
	public ChangeFlagSettingsUserCommand () { }

    /// <summary>
    /// Each set is copied into a new HashSet, so later edits the caller makes to its own sets do
    /// not change the command. Passing a null set throws from the HashSet copy constructor.
    /// </summary>
    public ChangeFlagSettingsUserCommand (Flag flag, HashSet<ItemID> blacklistItemTypeIdHash, HashSet<ItemID> blacklistExcStorageItemTypeIdHash, HashSet<ItemID> whitelistItemTypeIdHash, HashSet<ItemID> whitelistStorageOnlyItemTypeIdHash) {
		if (flag != null) {
			this.flagUId = flag.uid;
		}
		
		this.blacklistItemTypeIdHash = new HashSet<ItemID>(blacklistItemTypeIdHash);
        this.blacklistExcStorageItemTypeIdHash = new HashSet<ItemID>(blacklistExcStorageItemTypeIdHash);
        this.whitelistItemTypeIdHash = new HashSet<ItemID>(whitelistItemTypeIdHash);
        this.whitelistStorageOnlyItemTypeIdHash = new HashSet<ItemID>(whitelistStorageOnlyItemTypeIdHash);
    }

    public override bool Process () {
		Flag flag = Game.instance.GetEntityByUId<Flag>(this.flagUId);
		// If no flag matches the uid, none of the four sets are applied and Process returns false.
		if (flag == null) { return false; }

        // All four sets are applied in one call, so each of the flag's four rule lists is replaced
        // by this command's set.
        flag.SetTransportRules(this.blacklistItemTypeIdHash, this.blacklistExcStorageItemTypeIdHash, this.whitelistItemTypeIdHash, this.whitelistStorageOnlyItemTypeIdHash);

		return true;
	}

	public override FloorTileLayer GetFocusLayer () {
		// Gives null if the flag can no longer be found.
		return Game.instance.GetEntityByUId<Flag>(this.flagUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString () {
		// A null set prints as "-", which keeps logging safe for commands whose sets were not
		// filled in.
		return ReusableData.FormatString(
			"{0} - flagUId: {1}, blacklistItemTypeIdHash: {2}, blacklistExcStorageItemTypeIdHash: {3}, whitelistItemTypeIdHash: {4}, whitelistStorageOnlyItemTypeIdHash: {5}",
			base.ToString(), this.flagUId, this.blacklistItemTypeIdHash != null ? this.blacklistItemTypeIdHash.PrintInlineList() : "-", this.blacklistExcStorageItemTypeIdHash != null ? this.blacklistExcStorageItemTypeIdHash.PrintInlineList() : "-", this.whitelistItemTypeIdHash != null ? this.whitelistItemTypeIdHash.PrintInlineList() : "-", this.whitelistStorageOnlyItemTypeIdHash != null ? this.whitelistStorageOnlyItemTypeIdHash.PrintInlineList() : "-"
		);
	}

	/// <summary>
	/// The order here is flag uid, blacklist, storage-excepted blacklist, whitelist, then
	/// storage-only whitelist. Deserialise depends on exactly this order.
	/// </summary>
	public override int Serialise (byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.flagUId, buffer, offset);
		offset = DataEncoder.Encode(this.blacklistItemTypeIdHash, buffer, offset);
		offset = DataEncoder.Encode(this.blacklistExcStorageItemTypeIdHash, buffer, offset);
		offset = DataEncoder.Encode(this.whitelistItemTypeIdHash, buffer, offset);
		offset = DataEncoder.Encode(this.whitelistStorageOnlyItemTypeIdHash, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise (byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.flagUId, buffer, offset);
		offset = DataEncoder.Decode(out this.blacklistItemTypeIdHash, buffer, offset);
		offset = DataEncoder.Decode(out this.blacklistExcStorageItemTypeIdHash, buffer, offset);
		offset = DataEncoder.Decode(out this.whitelistItemTypeIdHash, buffer, offset);
		offset = DataEncoder.Decode(out this.whitelistStorageOnlyItemTypeIdHash, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
