/*
 * Extends FbAlly with a Game Center id, which is read from the packet ahead of the base fields,
 * and a Picture that is not read here and is filled in by SM_GAMECENTER_FRIENDS_REQUEST.
 */
using CalvoTra.Duelingblades.Friends;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using UnityEngine;

namespace CalvoTra.DuelingBlades.GameCenter.PacketData
{
    public class GameCenterAlly : FbAlly
    {
        public string GameCenterId;
        public Texture2D Picture;

        public GameCenterAlly() { }

        public override void readMe(IProtocol protocol, ByteBuffer readBuffer)
        {
            GameCenterId = protocol.readString(readBuffer);
            base.readMe(protocol, readBuffer);
        }
    }
}
