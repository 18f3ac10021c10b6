/*
 * Holds a player's starting money override. Serialise writes it as a single float, and ToString
 * formats the value for logs or display.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerOverrideInfo : ISerialisable {
    public float startingMoney;

    public override string ToString() {
        return ReusableData.FormatString("PlayerOverrideInfo - startingMoney: {0}", startingMoney);
    }

	public int Serialise(byte[] buffer, int offset) {
		offset = DataEncoder.Encode(this.startingMoney, buffer, offset);
	
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset) {
		offset = DataEncoder.Decode(out this.startingMoney, buffer, offset);
	
		return offset;
	}
}
