/*
 * Open Graph defeat action whose page name is built from the boss object name given at
 * construction.
 */
namespace CalvoTra.DuelingBlades.Facebook.OpenGraph
{
    public class FbOpenGraphDefeatAction : FbOpenGraphAction
    {
        private readonly string BossObjectName;

        public FbOpenGraphDefeatAction(string bossObjectName) : base(FbOpenGraphActionType.DEFEAT)
        {
            this.BossObjectName = bossObjectName;
        }

        public override string GetPostURL()
        {
            // The name is inserted as given, so "dragon" yields "defeat_dragon.html".
            return string.Format("defeat_{0}.html", this.BossObjectName);
        }
    }
}
