/*
 * Creates GamePlayer objects from character info, from an opponent's info, or from explicit fields
 * such as level, class, battle points and equipped templates.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Items.PacketData;
using CalvoTra.DuelingBlades.Player.PacketData;

namespace CalvoTra.DuelingBlades.Player
{
	public interface PlayerFactory
	{
		GamePlayer CreatePlayer(CharacterInfo charInfo);

		GamePlayer CreateOpponentPlayer(OpponentCharacterInfo opponentInfo);
        
        GamePlayer CreateGamePlayer(PlayerId id, string name, byte level, Gender gender, PlayerClass playerClass,
            int battlePoints, IEnumerable<EquippedTemplateInfo> equippedInfos
            );
	}
}
