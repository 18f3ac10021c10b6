/*
 * Destroys a tunnel given by its uid through the game and serialises that single uid ahead of the
 * base command fields.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class RemoveTunnelUserCommand : UserCommand
{
    #region Overriden from UserCommand <RemoveTunnelUserCommand>
    public override byte byteTypeId { get => 145; set { } }

    #endregion
    int tunnelUId;

    public RemoveTunnelUserCommand() { }
    public RemoveTunnelUserCommand(Tunnel tunnel)
    {
        // The tunnel is dereferenced, so it must not be null.
        tunnelUId = tunnel.uid;
    }

    /// <summary>
    /// Resolves the tunnel from its uid each time and returns false with no change when it is gone.
    /// </summary>
    public override bool Process()
    {
        Tunnel tunnel = Game.instance.GetEntityByUId<Tunnel>(tunnelUId);
        if(tunnel == null)
        {
            return false;
        }
        Game.instance.DestroyTunnel(tunnel);
        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - tunnelUId: {1}", base.ToString(), tunnelUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(tunnelUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out tunnelUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
