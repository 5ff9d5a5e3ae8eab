/*
 * Builds the outgoing chat packet. The template pairs the message text with the chat it targets;
 * writeMe writes the chat type as a single byte, then the message string, and that is the order of
 * the fields in the body.
 */
using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Client;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.Duelingblades.Chat;

namespace CalvoTra.DuelingBlades.Chat.CM {
    public class CM_SEND_CHAT_MESSAGE : ClientPacketImpl<CM_SEND_CHAT_MESSAGE_TEMPLATE> {

        public CM_SEND_CHAT_MESSAGE(PacketId packetId, ByteBuffer writeBuffer, 
                                     IProtocol protocol, CM_SEND_CHAT_MESSAGE_TEMPLATE packetTemplate)
                                    : base(packetId, writeBuffer, protocol, packetTemplate) {}

        protected override void writeMe(CM_SEND_CHAT_MESSAGE_TEMPLATE packetTemplate) {

            // The cast keeps only one byte of the enum value, so ChatType values above 255 would
            // not survive it.
            writeByte((byte)packetTemplate.TargetChat);
            writeString(packetTemplate.Message);

        }    
    }

    public class CM_SEND_CHAT_MESSAGE_TEMPLATE : IClientPacketTemplate {

        public string Message;
        public ChatType TargetChat;

        public CM_SEND_CHAT_MESSAGE_TEMPLATE(string message, ChatType targetChat) {
            Message = message;
            TargetChat = targetChat;

        }

    }

}
