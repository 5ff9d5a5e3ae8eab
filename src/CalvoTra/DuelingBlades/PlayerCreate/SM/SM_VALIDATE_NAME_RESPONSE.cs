/*
 * Decodes the server's reply to a name check, whose body is one enum value that readPacket reads
 * into ValidateNameResult.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.PlayerCreate.SM {
public class SM_VALIDATE_NAME_RESPONSE: ServerPacketImpl {
  /// <summary>
  /// Holds its default enum value until readPacket has run.
  /// </summary>
  public ValidateNameResult ValidateNameResult;
  public SM_VALIDATE_NAME_RESPONSE(IConnection connection,IProtocol protocol,ByteBuffer readBuffer): base(connection,protocol,readBuffer) { }
  public override void readPacket() {
    ValidateNameResult = (ValidateNameResult) readEnum(typeof(ValidateNameResult));
  }
}
}
