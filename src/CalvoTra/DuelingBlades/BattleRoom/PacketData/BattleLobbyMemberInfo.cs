/*
 * Lobby slot entry decoded from the server, holding the position, the ready flag and the
 * opponent's character data; only readMe does anything, and writeMe sends no data.
 */
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Player.PacketData;
using CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.BattleRoom.PacketData {
  public class BattleLobbyMemberInfo : IPacketData {
    public byte Position = 0;
    public bool IsReady = false;
    public OpponentCharacterInfo CharacterData;

    public BattleLobbyMemberInfo() {
    }

    public void writeMe(IProtocol protocol, ByteBuffer writeBuffer) {
      //not i need
    }

    public void readMe(IProtocol protocol, ByteBuffer readBuffer) {
      Position = protocol.readByte(readBuffer);
      IsReady = protocol.readBool(readBuffer);
      // The character data is read last as a nested packet, so in the stream it must follow the
      // ready flag.
      CharacterData = protocol.readPacketData<OpponentCharacterInfo>(readBuffer);
    }

    public override string ToString(){
      return "Battle lobby memberInfo:\n\t pos: " + Position + "Char: " + CharacterData;
    }
  }
}
