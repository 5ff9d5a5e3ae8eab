/*
 * A loading task whose progress follows CharacterGenerator's readiness: Run only reads the
 * ReadyToUse flag, and Progress reports IsReadyProgress once it is ready and zero before that.
 */
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
    public class LoadBaseCharactersTask : ILoadingTask, IProgressLoadingTask
    {

        public void Run()
        {
            bool ready = CharacterGenerator.ReadyToUse;            
        }

        #region IProgressLoadingTask Members

        public float Progress
        {
            get
            {
                return CharacterGenerator.ReadyToUse ? CharacterGenerator.IsReadyProgress : 0;
            }
        }

        #endregion
    }
}
