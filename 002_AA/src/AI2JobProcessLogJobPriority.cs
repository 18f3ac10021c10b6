/// <summary>
/// Snapshot of one job's priority inside a process log, holding its total and current value. It is
/// saved and loaded in the order jobType, totalPriority, currentPriority.
/// </summary>
public class AI2JobProcessLogJobPriority : ISerialisable {
    public AI2Job.Type jobType;
    public int totalPriority;
    public int currentPriority;

    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.jobType, buffer, offset);
        offset = DataEncoder.Encode(this.totalPriority, buffer, offset);
        offset = DataEncoder.Encode(this.currentPriority, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Must read the fields in the same order Serialise wrote them.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.jobType, buffer, offset);
        offset = DataEncoder.Decode(out this.totalPriority, buffer, offset);
        offset = DataEncoder.Decode(out this.currentPriority, buffer, offset);
        return offset;
    }
}
