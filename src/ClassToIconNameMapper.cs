/*
 * Maps each player class to the lowercase icon name for it; every listed class returns its own
 * name, and any other value falls back to the novice icon.
 */
using CalvoTra.DuelingBlades.Player;

public class ClassToIconNameMapper {
    
    public static string GetIconNameByClass(PlayerClass playerClass) {
        switch(playerClass) {

            case PlayerClass.ARCHER:
                return "archer";

            case PlayerClass.HUNTER:
                return "hunter";

            case PlayerClass.KNIGHT:
                return "knight";

            case PlayerClass.MUSKETEER:
                return "musketeer";

            case PlayerClass.NINJA:
                return "ninja";

            case PlayerClass.NOVICE:
                return "novice";

            case PlayerClass.ROGUE:
                return "rogue";

            case PlayerClass.SAMURAI:
                return "samurai";

            case PlayerClass.THIEF:
                return "thief";

            case PlayerClass.WARRIOR:
                return "warrior";

            // Values outside the listed cases, including out-of-range casts, get the novice icon
            // instead of an error.
            default:
                return "novice";
        }
    }
    
}
