/*
 * A data holder for one battlefield: id, scene name and icon, display name and boundary, set by
 * the constructor but kept in public, writable fields.
 */
using System;

namespace CalvoTra.DuelingBlades.BattleRoom
{
    public class BattleFieldTemplate
    {
        public int Id;
        public String SceneName;
        public String SceneIcon;
        public String DisplayName;
        public BattlefieldBoundary Boundary;

        public BattleFieldTemplate(
        int id,
        String sceneName, 
        String sceneIcon, 
        String displayName,
        BattlefieldBoundary boundary
        )
        {
            Id = id;
            SceneName = sceneName;
            SceneIcon = sceneIcon;
            DisplayName = displayName;
            Boundary = boundary;
        }
    }

}
