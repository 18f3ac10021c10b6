/*
 * Records one processing step of an AI job: the job kind, the tick, free-text messages, a priority
 * snapshot for each job and the CPU milliseconds spent. The messages list is created on the first
 * AddMessage, so it stays null when nothing was logged. shouldLog is not part of the saved data.
 */
using System.Collections.Generic;
public class AI2JobProcessLog : ISerialisable {
    public AI2Job.Type jobType;
    public int tick;
    public List<string> messages;
    public List<AI2JobProcessLogJobPriority> jobPriorities;
    public int cpuMilliseconds;
    public bool shouldLog;

    public void AddMessage(string message) {
        if (this.messages == null) {
            this.messages = new List<string>();
        }
        this.messages.Add(message);
    }

    public int Serialise(byte[] buffer, int offset) {
        offset = DataEncoder.Encode(this.jobType, buffer, offset);
        offset = DataEncoder.Encode(this.tick, buffer, offset);
        // Uses the nullable list encoding because messages is null when no message was added;
        // jobPriorities goes through the plain list encoding.
        offset = DataEncoder.EncodeNullableList(this.messages, buffer, offset);
        offset = DataEncoder.EncodeList<AI2JobProcessLogJobPriority>(this.jobPriorities, buffer, offset);
        offset = DataEncoder.Encode(this.cpuMilliseconds, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Reads the fields in the order Serialise wrote them.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset) {
        offset = DataEncoder.Decode(out this.jobType, buffer, offset);
        offset = DataEncoder.Decode(out this.tick, buffer, offset);
        offset = DataEncoder.DecodeNullableList(out this.messages, buffer, offset);
        offset = DataEncoder.DecodeList<AI2JobProcessLogJobPriority>(out this.jobPriorities, buffer, offset);
        offset = DataEncoder.Decode(out this.cpuMilliseconds, buffer, offset);
        return offset;
    }
}
