/*
 * The player commands of one game. On this machine alone a command is processed as it is given and
 * stamped with the tick a replay plays it at; a command from the network or a replay waits here
 * for its tick (its timestamp), and the game processes every due one at the start of that tick, in
 * tick order and, within a tick, in the order they came. Processed commands are kept in order: a
 * save stores them (UserCommandSet) and a replay queues them again on a fresh game, which then
 * plays out the same.
 */
using System.Collections.Generic;

public class UserCommandQueue
{
    readonly List<UserCommand> pendingCommands = new List<UserCommand>();

    /// <summary>
    /// Every processed command, in processing order.
    /// </summary>
    public readonly List<UserCommand> processedCommands = new List<UserCommand>();

    int nextUId;

    /// <summary>
    /// Gives the command the next free uid.
    /// </summary>
    public void Register(UserCommand command)
    {
        command.uid = nextUId++;
    }

    /// <summary>
    /// A player's command in a game on this machine alone: processed at once and recorded with the
    /// given tick, the one a replay processes it at (for a command given between ticks or by the
    /// AI at the end of a tick: the next one). A null player keeps the command's playerId.
    /// </summary>
    public bool RecordAndProcess(UserCommand command, Player player, int timestamp)
    {
        if (player != null)
        {
            command.playerId = player.gameId;
        }
        Register(command);
        command.timestamp = timestamp;
        return Run(command);
    }

    /// <summary>
    /// Adds a command that has its uid and tick already (from the network or a replay).
    /// </summary>
    public void Queue(UserCommand command)
    {
        if (command.uid >= nextUId)
        {
            nextUId = command.uid + 1;
        }
        int index = pendingCommands.Count;
        while (index > 0 && pendingCommands[index - 1].timestamp > command.timestamp)
        {
            index--;
        }
        pendingCommands.Insert(index, command);
    }

    /// <summary>
    /// Queues recorded commands to be played again, each at its own tick.
    /// </summary>
    public void QueueReplay(IEnumerable<UserCommand> commands)
    {
        foreach (UserCommand command in commands)
        {
            command.isReplay = true;
            Queue(command);
        }
    }

    public bool HasPendingCommands()
    {
        return pendingCommands.Count > 0;
    }

    /// <summary>
    /// A copy of the commands still waiting, in processing order.
    /// </summary>
    public List<UserCommand> GetPendingCommands()
    {
        return new List<UserCommand>(pendingCommands);
    }

    /// <summary>
    /// Processes every queued command due by this tick; the game calls it at the start of each tick.
    /// </summary>
    public void ProcessTick(int gameTick)
    {
        while (pendingCommands.Count > 0 && pendingCommands[0].timestamp <= gameTick)
        {
            UserCommand command = pendingCommands[0];
            pendingCommands.RemoveAt(0);
            Run(command);
        }
    }

    /// <summary>
    /// A replayed command also runs ProcessReplay (its checks against the recording); OnProcessed
    /// follows a successful Process only.
    /// </summary>
    bool Run(UserCommand command)
    {
        bool isProcessed = command.Process();
        if (command.isReplay)
        {
            command.ProcessReplay();
        }
        processedCommands.Add(command);
        if (isProcessed)
        {
            command.OnProcessed();
        }
        return isProcessed;
    }
}
