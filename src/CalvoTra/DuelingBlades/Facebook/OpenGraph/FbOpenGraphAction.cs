/*
 * Base for Open Graph actions: each one fixes its action type and names the page the action points
 * to.
 */
namespace CalvoTra.DuelingBlades.Facebook.OpenGraph
{
    public abstract class FbOpenGraphAction
    {
        /// <summary>
        /// Set once by the subclass constructor; IosService lowercases it to form the action name.
        /// </summary>
        public readonly FbOpenGraphActionType ActionType;

        public FbOpenGraphAction(FbOpenGraphActionType actionType)
        {
            this.ActionType = actionType;
        }

        public abstract string GetPostURL();
    }
}
