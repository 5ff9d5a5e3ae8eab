/*
 * Open Graph unlock action whose page name comes from the unlocked player class.
 */
using CalvoTra.DuelingBlades.Player;

namespace CalvoTra.DuelingBlades.Facebook.OpenGraph
{
    public class FbOpenGraphUnlockAction : FbOpenGraphAction
    {
        public readonly string PlayerClassObjectName;

        public FbOpenGraphUnlockAction(PlayerClass playerClass) : base(FbOpenGraphActionType.UNLOCK)
        {
            // The name is computed once here: the enum member's name in lower case, so a member
            // named Knight would give "knight".
            this.PlayerClassObjectName = playerClass.ToString().ToLower();
        }

        public override string GetPostURL()
        {
            // The stored name is appended to a fixed prefix, for example
            // "unlock_player_class_knight.html".
            return string.Format("unlock_player_class_{0}.html", this.PlayerClassObjectName);
        }
    }
}
