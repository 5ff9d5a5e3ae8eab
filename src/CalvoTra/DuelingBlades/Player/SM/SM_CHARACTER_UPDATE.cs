/*
 * Decodes a server message carrying a partial character update: a leading flag byte says which
 * values follow, and readPacket reads only those. After readPacket, callers use the Has methods to
 * tell which public fields hold fresh values, because fields for clear bits are not read and keep
 * their previous values.
 */
using UnityEngine;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network;

namespace CalvoTra.Duelingblades.Player.SM
{
    public class SM_CHARACTER_UPDATE : ServerPacketImpl
    {
        /// <summary>
        /// Each flag is a distinct bit, so any combination fits in one byte; readPacket reads the
        /// blocks from the lowest bit to the highest, and the sender must write them in that order.
        /// </summary>
        private static readonly byte AP_UPDATE_FLAG = 0x01;
        private static readonly byte GOLD_UPDATE_FLAG = 0x02;
        private static readonly byte SKILL_SLOT_UNLOCK_FLAG = 0x04;
        private static readonly byte EXP_UPDATE_FLAG = 0x08;
        private static readonly byte DIAMONDS_UPDATE_FLAG = 0x10;
        private static readonly byte SLOT_MACHINE_SPIN_UPDATE_FLAG = 0x20;

        private static readonly int NOT_SET = -1;

        private byte flag;

        public int ApAmount;
        public bool ReplenishUpdate;
        public int GoldAmount;
        public int DiamondsAmount;
        public byte SkillUnlockLevel;
        public int newExpValue;
        public int slotMachineSpin;

        public SM_CHARACTER_UPDATE(IConnection connection, IProtocol protocol, ByteBuffer readBuffer) 
			: base(connection, protocol, readBuffer)
        {

        }


        #region ServerPacketImpl implementation
        public override void readPacket()
        {
            // This must be read first, because every later read depends on it. Example: flag 0x03
            // reads the AP amount and replenish bool, then the gold amount, and nothing more.
            flag = readByte();

            if (HasApUpdate())
            {
                ApAmount = readInt();
                // The bool follows the int inside the AP block, so both are read when the AP bit
                // is set and neither is read otherwise.
                ReplenishUpdate = readBool();
            }
            if (HasGoldUpdate())
            {
                GoldAmount = readInt();
            }
            if (HasSkillUnlockUpdate())
            {
                SkillUnlockLevel = readByte();
            }
            if (HasExpUpdateUpdate())
            {
                newExpValue = readInt();
            }
            if (HasDiamondsUpdate())
            {
                DiamondsAmount = readInt();
            }
            if (HasSlotMachineSpinUpdate())
            {
                slotMachineSpin = readInt();
            }
        }
        #endregion

        public bool HasApUpdate()
        {
            // Masking with the bit and comparing the result to it is true only when that bit is
            // set, whatever the other bits are.
            return (flag & AP_UPDATE_FLAG) == AP_UPDATE_FLAG;
        }

        public bool HasGoldUpdate()
        {
            return (flag & GOLD_UPDATE_FLAG) == GOLD_UPDATE_FLAG;
        }

        public bool HasDiamondsUpdate()
        {
            return (flag & DIAMONDS_UPDATE_FLAG) == DIAMONDS_UPDATE_FLAG;
        }

        public bool HasSkillUnlockUpdate()
        {
            return (flag & SKILL_SLOT_UNLOCK_FLAG) == SKILL_SLOT_UNLOCK_FLAG;
        }

        public bool HasExpUpdateUpdate()
        {
            return (flag & EXP_UPDATE_FLAG) == EXP_UPDATE_FLAG;
        }

        public bool HasSlotMachineSpinUpdate()
        {
            return (flag & SLOT_MACHINE_SPIN_UPDATE_FLAG) == SLOT_MACHINE_SPIN_UPDATE_FLAG;
        }

    }
}
