/// <summary>
/// Makes the issuing player concede defeat. GetPlayer supplies the player, and the command fails
/// when it returns null. The command carries no fields of its own, so Serialise and Deserialise
/// pass straight through to the base command.
/// </summary>
public class ConcedeGameUserCommand : UserCommand {

	public override byte byteTypeId {
		get {
			return 146;
		}
		set { }
	}

	public ConcedeGameUserCommand() { }

	public override bool Process() {
		Player player = GetPlayer();
        if (player == null) {
            return false;
        }

		player.ConcedeDefeat();
		return true;
	}

	public override string ToString() {
		return string.Format("{0}", base.ToString());
	}


	public override int Serialise(byte[] buffer, int offset) {
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset) {
		return base.Deserialise(buffer, offset);
	}
}
