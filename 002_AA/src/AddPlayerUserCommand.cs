// ReSharper disable once CheckNamespace
public class AddPlayerUserCommand : UserCommand
{
    public override byte byteTypeId { get => 49; set { } }

    public AddPlayerUserCommand()
    { }

    /// <summary>
    /// Takes no payload. Each run adds one new AI player through the player manager and reports
    /// success unconditionally.
    /// </summary>
    public override bool Process()
    {
        Game.instance.playerManager.AddNewAIPlayer();
        return true;
    }

    /// <summary>
    /// Only the base fields are encoded.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}
