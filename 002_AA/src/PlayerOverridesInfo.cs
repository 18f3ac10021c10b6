/*
 * Wraps a list of per-player overrides and encodes it with EncodeList. The list has no
 * initialiser, so it stays null until it is assigned or decoded.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerOverridesInfo : ISerialisable {
    public List<PlayerOverrideInfo> playerOverrides;

	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.EncodeList(this.playerOverrides, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.DecodeList(out this.playerOverrides, buffer, offset);
		return offset;
	}
}
