/*
 * Defines the client packet that carries a list of friend ids. The template holds the ids, and
 * writeMe serializes them as a short count followed by each id as a string.
 * CharactersDataContainer fills the template with the keys of gameCenterConnect.Friends.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.UnityCommons.Network.Buffer;
using UnityEngine.SocialPlatforms;
using CalvoTra.Duelingblades.Friends;
using CalvoTra.DuelingBlades.Facebook;

namespace CalvoTra.DuelingBlades.GameCenter.CM
{
    public class CM_REQUEST_GAMECENTER_FRIENDS_TEMPLATE : IClientPacketTemplate
    {
        public string[] FriendIds;

        public CM_REQUEST_GAMECENTER_FRIENDS_TEMPLATE(string[] friendIds)
        {
            FriendIds = friendIds;
        }
    }

    public class CM_REQUEST_GAMECENTER_FRIENDS : ClientPacketImpl<CM_REQUEST_GAMECENTER_FRIENDS_TEMPLATE>
    {
        public CM_REQUEST_GAMECENTER_FRIENDS(PacketId packetId, ByteBuffer writeBuffer, IProtocol protocol, CM_REQUEST_GAMECENTER_FRIENDS_TEMPLATE packetTemplate)
            : base(packetId, writeBuffer, protocol, packetTemplate) { }
        protected override void writeMe(CM_REQUEST_GAMECENTER_FRIENDS_TEMPLATE packetTemplate)
        {
            // The count is written before the strings, and FriendIds must not be null.
            writeShort(packetTemplate.FriendIds.Length);
            foreach (string fid in packetTemplate.FriendIds)
            {
                writeString(fid);
            }
        }
    }
}
