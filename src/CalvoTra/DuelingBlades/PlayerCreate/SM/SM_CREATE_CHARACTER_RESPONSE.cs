using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;

namespace CalvoTra.DuelingBlades.PlayerCreate.SM {
public class SM_CREATE_CHARACTER_RESPONSE: ServerPacketImpl {
  public CharacterCreationResult CharacterCreationResult;
  public FullCharacterInfo       CharacterInfo;
  public SM_CREATE_CHARACTER_RESPONSE(IConnection connection,IProtocol protocol,ByteBuffer readBuffer): base(connection,protocol,readBuffer) { }
  public override void readPacket() {
    CharacterCreationResult = (CharacterCreationResult) readEnum(typeof(CharacterCreationResult));
    // Character details follow the result only when it is CREATED; otherwise CharacterInfo is left
    // unset, so callers must check the result first.
    if (CharacterCreationResult == CharacterCreationResult.CREATED) CharacterInfo = readPacketData<FullCharacterInfo>();
  }
}
}
