using System;

using CalvoTra.UnityCommons.Network;
using CalvoTra.UnityCommons.Network.Buffer;
using CalvoTra.UnityCommons.Network.Server;
using CalvoTra.DuelingBlades.BattleRoom;
using CalvoTra.DuelingBlades.Network;

namespace CalvoTra.Duelingblades.BattleLobby.SM
{
    /// <summary>
    /// Sent to move the player into the battlefield.
    /// </summary>
    public class SM_GO_TO_BATTLE_FIELD : ServerPacketImpl
    {
        #region public fields
        /// <summary>
        /// Id of battle.
        /// </summary>
        public int Id;
        /// <summary>
        /// Current Turn.
        /// </summary>
        public byte CurrentTurn;
        /// <summary>
        /// Turns left.
        /// </summary>
        public byte TurnsLeft;
        /// <summary>
        /// Action Selection time.
        /// </summary>
        public byte ActionChooseTime; 
        /// <summary>
        /// Type of Battle, identifies how the battle is played.
        /// </summary>
        public BattleType BattleType; 

        /// <summary>
        /// True, if player is rejoining.
        /// </summary>
        public bool Rejoin; 

        /// <summary>
        /// True, if in middle of a clash.
        /// </summary>
        public bool ClashInProgress;
        #endregion

        #region constructor
        public SM_GO_TO_BATTLE_FIELD(IConnection connection, IProtocol protocol, ByteBuffer readBuffer)
            : base(connection, protocol, readBuffer)
        {
        }
        #endregion

        #region methods
        /// <summary>
        /// Fields are read in the exact order and width the server writes them. Reordering a read
        /// or changing its type shifts every later value in the buffer.
        /// </summary>
        public override void readPacket()
        {
            // Id takes four bytes. The three turn and time values are single bytes, so each ranges
            // from 0 to 255.
            Id = readInt();
            CurrentTurn = readByte();
            TurnsLeft = readByte();
            ActionChooseTime = readByte();
            BattleType = (BattleType)readEnum(typeof(BattleType));
            // The two flags come last, after the battle type.
            Rejoin = readBool();
            ClashInProgress = readBool();
        }
        #endregion
    }
}
