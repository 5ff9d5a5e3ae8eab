/*
 * Per-target outcome of a skill: the affected player's byte id, the hit state and a backstab flag,
 * followed by the effects applied to that player when the hit state calls for them.
 */
using CalvoTra.DuelingBlades.Network;
using Buffer = CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Skills.PacketData
{
    public class SkillEffectedInfo : IPacketData
    {
        public byte EffectedPlayerId;
        public HitState HitState;
        public bool IsBackStabAttack;

        public EffectsInfo EffectsInfo;

        public SkillEffectedInfo() { }

        public void writeMe(IProtocol protocol, Buffer.ByteBuffer writeBuffer)
        {
            protocol.writeByte(writeBuffer, EffectedPlayerId);
            protocol.writeByte(writeBuffer, (byte)HitState);
            protocol.writeBool(writeBuffer, IsBackStabAttack);
            // On write, effects follow every hit state except PARRY.
            if (HitState != HitState.PARRY)
            {
                protocol.writePacketData(writeBuffer, EffectsInfo);
            }
        }

        public void readMe(IProtocol protocol, Buffer.ByteBuffer readBuffer)
        {
            EffectedPlayerId = protocol.readByte(readBuffer);
            HitState = (HitState)protocol.readEnum(readBuffer, typeof(HitState));
            IsBackStabAttack = protocol.readBool(readBuffer);
            // On read, PARRY and DEFLECTED carry no effects, and EffectsInfo stays null for them.
            if(HitState != HitState.PARRY && HitState != HitState.DEFLECTED)
            {
                EffectsInfo = protocol.readPacketData<EffectsInfo>(readBuffer);
            }
        }
    }
}
