/*
 * One speaker's run of lines; DialogSession plays it on the player's side when Self is true,
 * otherwise on the opponent's side.
 */
using System.Collections.Generic;

namespace CalvoTra.DuelingBlades.Challengers {

    public class ChallengerDialogGroup {
        public readonly List<string> Dialog;
        public bool Self;

        public ChallengerDialogGroup(bool self, List<string> dialog) {
            Self = self;
            Dialog = dialog;
        }

    }

}
