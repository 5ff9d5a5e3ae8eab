/*
 * Loads the class tree from a static XML resource into three lookup tables and serves them by
 * player class. Parsing reads the per-stat-type image paths from the root element first. It then
 * reads each class_branch element, which yields a pair of class sphere image paths and a map from
 * class_stat id to stat type. GetClassStatTexture chains two of these tables: the branch template
 * gives the stat type for an id, and that stat type picks the image pair. Textures are fetched by
 * path through Unity Resources only when a getter is called, never while parsing.
 */
namespace CalvoTra.DuelingBlades.DataContainers
{
    using System.Collections.Generic;

    using CalvoTra.DuelingBlades.ClassTree;
    using CalvoTra.DuelingBlades.Player;
    using CalvoTra.UnityCommons.XML;

    using UnityEngine;

    /// <summary>
    /// Implementation of <see cref="ClassTreeData"/>.
    /// </summary>
    public class ClassTreeDataImpl : XMLDataImpl, ClassTreeData
    {
        #region Static strings

        private static readonly string XML_FILE = "StaticData/class_tree";
        private static readonly string CLASS_BRANCH = "class_branch";
        private static readonly string CLASS_STAT = "class_stat";

        private static readonly string ID_ATTRIBUTE = "id";
        private static readonly string PLAYER_CLASS_ATTRIBUTE = "player_class";
        private static readonly string CLASS_ACTIVE_IMAGE_ATTRIBUTE = "active_image";
        private static readonly string CLASS_INACTIVE_IMAGE_ATTRIBUTE = "inactive_image";
        
        private static readonly string CLASS_STAT_ID_ATTRIBUTE = "id";
        private static readonly string CLASS_STAT_TYPE_ATTRIBUTE = "type";

        #endregion

        #region Fields

        /// <summary>
        /// One template per class, keyed by the player_class attribute; a second class_branch for
        /// the same class replaces the first.
        /// </summary>
        private readonly Dictionary<PlayerClass, ClassBranchTemplate> classBranchTemplates;

        /// <summary>
        /// Sphere image paths per class, filled by parsePlayerClassImage in the same pass that
        /// builds the branch templates.
        /// </summary>
        private readonly Dictionary<PlayerClass, TextureGroup> playerClassTextureGroups;

        /// <summary>
        /// Image paths per stat type, shared by all branches; filled from root attributes before
        /// any branch is read.
        /// </summary>
        private readonly Dictionary<PlayerStatType, TextureGroup> playerStatTypeTextureGroup;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds new instance of <see cref="ClassTreeDataImpl"/>.
        /// </summary>
        /// <param name="xmlParser">Instance of <see cref="XMLParser"/>.</param>
        public ClassTreeDataImpl(XMLParser xmlParser)
            : base(xmlParser)
        {
            classBranchTemplates = new Dictionary<PlayerClass, ClassBranchTemplate>();
            playerClassTextureGroups = new Dictionary<PlayerClass, TextureGroup>();
            playerStatTypeTextureGroup = new Dictionary<PlayerStatType, TextureGroup>();
        }

        #endregion
        
        protected override string GetXmlFilePath()
        {
            return XML_FILE;
        }

        /// <inheritdoc />
        public ClassBranchTemplate GetClassBranchTemplate(PlayerClass playerClass)
        {
            // The dictionary indexer throws for a class that no class_branch element named.
            return classBranchTemplates[playerClass];
        }

        /// <inheritdoc />
        public Texture2D GetClassSphereTexture(PlayerClass playerClass, bool active)
        {
            TextureGroup textureGroup = playerClassTextureGroups[playerClass];
            // NOVICE always gets the active texture, because its inactive path is left empty when
            // parsing and the inactive texture is never loaded for it.
            return playerClass == PlayerClass.NOVICE || active ? textureGroup.ActiveTexture : textureGroup.InactiveTexture;
        }

        /// <inheritdoc />
        public Texture2D GetClassStatTexture(PlayerClass playerClass, int id, bool active)
        {
            // The id is the value of a class_stat id attribute, not a position, so ids need not
            // start at zero or be contiguous; a branch that declared ids 3 and 7 accepts only
            // those two.
            PlayerStatType playerStatType = classBranchTemplates[playerClass].PlayerStats[id];
            TextureGroup textureGroup = playerStatTypeTextureGroup[playerStatType];
            return active ? textureGroup.ActiveTexture : textureGroup.InactiveTexture;
        }

        /// <inheritdoc />
        protected override void parseXml(XMLElement rootElement)
        {
            // Stat images come from the root element and do not depend on any branch, so they are
            // read before the branch loop.
            parseStatImages(rootElement);

            int numStatsParsed = 0;
            foreach (XMLNode classBranchNode in rootElement.GetChildren(CLASS_BRANCH))
            {
                // The player_class text must parse as a PlayerClass member.
                var playerClass = classBranchNode.AttributesMap[PLAYER_CLASS_ATTRIBUTE].EnumValue<PlayerClass>();
                // The node is cast to an element because its class_stat children are read below.
                XMLElement classBranchElement = (XMLElement)classBranchNode;
                var classBranches = new Dictionary<int, PlayerStatType>();

                // Sphere images are stored even for a branch with no class_stat children.
                parsePlayerClassImage(classBranchNode, playerClass);
                
                foreach (XMLNode classBranchStat in classBranchElement.GetChildren(CLASS_STAT))
                {
                    var id = classBranchStat.AttributesMap[CLASS_STAT_ID_ATTRIBUTE].IntValue();
                    var type = classBranchStat.AttributesMap[CLASS_STAT_TYPE_ATTRIBUTE].EnumValue<PlayerStatType>();
                    // If an id repeats within one branch, the last type wins.
                    classBranches[id] = type;
                    numStatsParsed++;
                }

                // A template is built even when the stats map is empty.
                var template = new ClassBranchTemplate(playerClass, classBranches);
                classBranchTemplates[playerClass] = template;
            }
        }

        private void parseStatImages(XMLElement rootElement)
        {
            // Every PlayerStatType member needs both image attributes on the root element, because
            // these lookups have no ContainsKey guard like the optional attributes in the other
            // loaders.
            foreach (PlayerStatType statType in System.Enum.GetValues(typeof(PlayerStatType)))
            {
                string activeTexturePath, inactiveTexturePath;

                // The attribute name is the lowercased member name plus a suffix, so a member
                // named FOO is read from foo_active_image and foo_inactive_image.
                var attribute = rootElement.AttributesMap[statType.ToString().ToLower() + "_active_image"];
                activeTexturePath = attribute.value;
                attribute = rootElement.AttributesMap[statType.ToString().ToLower() + "_inactive_image"];
                inactiveTexturePath = attribute.value;
                
                playerStatTypeTextureGroup[statType] = new TextureGroup(activeTexturePath, inactiveTexturePath);
            }
        }

        private void parsePlayerClassImage(XMLNode node, PlayerClass playerClass)
        {
            var activeTexturePath = node.AttributesMap[CLASS_ACTIVE_IMAGE_ATTRIBUTE].value;
            var inactiveTexturePath = string.Empty;
            // NOVICE needs no inactive_image attribute, which matches the lookup in
            // GetClassSphereTexture.
            if (playerClass != PlayerClass.NOVICE)
            {
                inactiveTexturePath = node.AttributesMap[CLASS_INACTIVE_IMAGE_ATTRIBUTE].value;
            }

            var textureGroup = new TextureGroup(activeTexturePath, inactiveTexturePath);
            playerClassTextureGroups[playerClass] = textureGroup;
        }

        /// <summary>
        /// Holds an active and an inactive image path for one class or stat type, and turns a path
        /// into a Texture2D when the matching property is read.
        /// </summary>
        private class TextureGroup
        {
            private Texture2D activeTexture;

            private Texture2D inactiveTexture;

            private readonly string activeTexturePath;

            private readonly string inactiveTexturePath;

            public TextureGroup(string activeTexturePath, string inactiveTexturePath)
            {
                this.activeTexturePath = activeTexturePath;
                this.inactiveTexturePath = inactiveTexturePath;
            }

            public Texture2D ActiveTexture
            {
                // Returns the backing field when it is set; otherwise it loads the path through
                // Resources.Load and casts the result to Texture2D.
                get { return activeTexture ?? (Texture2D)Resources.Load(activeTexturePath, typeof(Texture2D)); }
            }

            public Texture2D InactiveTexture
            {
                get { return inactiveTexture ?? (Texture2D)Resources.Load(inactiveTexturePath, typeof(Texture2D)); }
            }
        }
    }
}
