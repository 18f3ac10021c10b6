/*
 * Holds a process reduction factor that fills the <amount> placeholder as a whole percent and is
 * saved ahead of the base TechInfo data; OnInit adds no tech to Techs.techs.
 */
using UnityEngine;

public class PrintingTechInfo : TechInfo {
    public float processReductionFactor;

    protected override string PopulateDescription(string description) {
        return base.PopulateDescription(description).Replace(
            "<amount>",
            Mathf.RoundToInt(processReductionFactor * 100).ToString()
        );
    }

    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
    }

    public override int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(processReductionFactor, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    /// <summary>
    /// Below bundle version 248 the factor is not read, and the offset passes unchanged to the
    /// base.
    /// </summary>
    public override int Deserialise(byte[] buffer, int offset) {
        if (Game.instance.currentBundleVersion >= 248) {
            offset = DataEncoder.Decode(out processReductionFactor, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
