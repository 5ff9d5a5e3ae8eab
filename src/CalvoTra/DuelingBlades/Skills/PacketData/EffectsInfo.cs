/*
 * Turns the effect part of skill packets into Effect objects. A short bit flag picks which effect
 * follows, and a per-effect parser reads that effect's fields in order and builds the matching
 * DamageEffect, AddStatusEffect, SpawnCaltropEffect or SpawnDecoysEffect. Each parsed effect is
 * appended to Effects, which starts empty for every new instance.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.DuelingBlades.Skills.Effects;
using UnityEngine;
using Buffer = CalvoTra.UnityCommons.Network.Buffer;

namespace CalvoTra.DuelingBlades.Skills.PacketData
{

    public class EffectsInfo : IPacketData
    {
        public List<Effect> Effects = new List<Effect>();

        public EffectsInfo()
        {
        }

        public void writeMe(IProtocol protocol, Buffer.ByteBuffer writeBuffer)
        {
        }

        public void readMe(IProtocol protocol, Buffer.ByteBuffer readBuffer)
        {
            // Only the first matching bit in the order 1, 2, 4, 8 is handled, so at most one
            // effect is read per call. For example, a flag of 6 reads only an EP status change,
            // and a flag with none of these bits adds nothing and reads no further.
            short effectsFlag = protocol.readShort(readBuffer);
            if ((effectsFlag & 1) == 1)
            {
                this.Effects.Add(parseDamageEffect(protocol, readBuffer));
            }
            else if ((effectsFlag & 2) == 2)
            { //EP Reduction
                this.Effects.Add(parseAddStatusEffect(protocol, readBuffer));
            }
            else if ((effectsFlag & 4) == 4)
            {
                this.Effects.Add(parseSpawnCaltropEffect(protocol, readBuffer));
            }
            else if ((effectsFlag & 8) == 8)
            {
                this.Effects.Add(parseSpawnDecoysEffect(protocol, readBuffer));
            }
        }

        private Effect parseSpawnDecoysEffect(IProtocol protocol, Buffer.ByteBuffer readBuffer)
        {
            Vector2 playerPos = parseVector2(protocol, readBuffer);

            // The count is a signed short, and a negative value makes the array allocation throw.
            int len = protocol.readShort(readBuffer);

            Vector2[] decoysPos = new Vector2[len];

            for (int i = 0; i < len; i++)
            {
                decoysPos[i] = parseVector2(protocol, readBuffer);
            }
            return new SpawnDecoysEffect(playerPos, decoysPos);
        }

        private Vector2 parseVector2(IProtocol protocol, Buffer.ByteBuffer readBuffer)
        {
            // C# evaluates arguments left to right, so the first float read is x and the second is
            // y.
            return new Vector2(protocol.readFloat(readBuffer), protocol.readFloat(readBuffer));
        }

        private Effect parseSpawnCaltropEffect(IProtocol protocol, Buffer.ByteBuffer readBuffer)
        {
            float x = protocol.readFloat(readBuffer);
            float y = protocol.readFloat(readBuffer);
            int duration = protocol.readInt(readBuffer);
            return new SpawnCaltropEffect(x, y, duration);
        }

        private DamageEffect parseDamageEffect(IProtocol protocol, Buffer.ByteBuffer readBuffer)
        {
            int damage = protocol.readInt(readBuffer);
            return new DamageEffect(damage);
        }

        private AddStatusEffect parseAddStatusEffect(IProtocol protocol, Buffer.ByteBuffer readBuffer)
        {
            // The layout is the status enum followed by an int amount.
            StatusType statusType = (StatusType)protocol.readEnum(readBuffer, typeof(StatusType));
            int epModification = protocol.readInt(readBuffer);
            return new AddStatusEffect(statusType, epModification);
        }
    }
}
