/*
 * Test harness that downloads a character's base, body-part and animation asset bundles, then
 * assembles them into one skinned character in the scene. Start loads the game config and the
 * bundle URL, then BeginGenerateCharacter starts SetupCharacter, which optionally indexes the
 * element database, issues the part downloads and hands off to WaitForPartsReady. That coroutine
 * polls each frame until the downloads and the animation loader finish. StartLoadParts then pulls
 * assets out of the bundles, and BuildCharacter and GenerateCharacterParts instantiate the base
 * and merge the part meshes onto it. Update repeats the cycle on a timer, either re-downloading
 * after a cleanup or reusing the bundles still held.
 */
using System.Collections;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using UnityEngine;
using Random = UnityEngine.Random;

public class AssetBundleTest : MonoBehaviour
{
    /// <summary>
    /// Both services are read from static injector properties when the object is constructed; the
    /// same animation loader is polled in WaitForPartsReady and is later told to attach and to
    /// unload animations.
    /// </summary>
    private AnimationLoader animationLoader = DuelingBladesInjector.AnimationLoader;
    private CalvoTra.DuelingBlades.Config.GameConfig gameConfig = DuelingBladesInjector.GameConfig;

    public string WebplayerConfigURL;
    public string ConfigName;
    private string downloadPath;

    /// <summary>
    /// Cache version passed to every LoadFromCacheOrDownload call; a cached bundle is reused only
    /// while this number matches, so raising it forces fresh downloads.
    /// </summary>
    public int version = 2;
    private int errorCount = 0;
    private WWW database = null;

    /// <summary>
    /// Element index built by LoadElements: character name, then class, then body part, then
    /// element name, with each level created on first use.
    /// </summary>
    private Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, CharacterElement>>>> sortedElements;

    public TestGameCharacter GameCharacter;

    /// <summary>
    /// Pairs a part's skinned renderer with the ordered bone names that GenerateCharacterParts
    /// resolves against the character's hierarchy.
    /// </summary>
    private class CharacterPart
    {
        public readonly SkinnedMeshRenderer SkinMeshRenderer;
        public readonly StringHolder BonesNameObject;

        public CharacterPart(SkinnedMeshRenderer skinnedMeshRenderer, StringHolder bonesNameObject)
        {
            SkinMeshRenderer = skinnedMeshRenderer;
            BonesNameObject = bonesNameObject;
        }
    }

    /// <summary>
    /// Serializable creature whose name, skills, class and gender are set in the Inspector; its
    /// gender picks the bundle file names, and it is the creature passed to the animation loader.
    /// </summary>
    [System.Serializable]
    public class TestGameCharacter : GameCreature
    {
        public string CharName;
        public int[] SkillIds;
        public PlayerClass PlayerClass;
        public Gender Gender;

        public override string Name
        {
            get { return CharName; }
        }

        public override CalvoTra.DuelingBlades.Creature.AttackStatsTemplate AttackStats { get { return null; } }

        public override int[] GetEquippedSkillIds()
        {
            return SkillIds;
        }

        public override PlayerClass GetEquippedClass()
        {
            return PlayerClass;
        }

        public override Gender GetGender()
        {
            return Gender;
        }
    }

    /// <summary>
    /// Keeps a pending part download together with the material name that is later loaded from that
    /// bundle.
    /// </summary>
    private class CharacterPartDownload
    {
        public readonly WWW WWW;
        public readonly string MaterialName;

        public CharacterPartDownload(WWW www, string materialName)
        {
            WWW = www;
            MaterialName = materialName;
        }
    }

    IEnumerator Start()
    {
        // On web player and mobile platforms the config is downloaded from WebplayerConfigURL and
        // its raw bytes are passed in with a fixed string; elsewhere it is read as text from
        // Resources under Config/ConfigName.
        if (Application.platform == RuntimePlatform.OSXWebPlayer ||
            Application.platform == RuntimePlatform.WindowsWebPlayer ||
            Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WWW loader = new WWW(WebplayerConfigURL);
            yield return loader;

            gameConfig.Initialize(loader.bytes, "REPLACE_WITH_CONFIG_KEY_32_CHARS");
        }
        else
        {
            TextAsset xmlAsset = (TextAsset)Resources.Load("Config/" + ConfigName, typeof(TextAsset));
            gameConfig.Initialize(xmlAsset.text);
        }

        // Read only after the config is initialized; every download URL is built by appending a
        // file name to this value, so it should end with a path separator.
        downloadPath = CalvoTra.DuelingBlades.Config.GameConfig.GetStringParam("ASSET_BUNDLE_URL");
        Application.targetFrameRate = 30;
        BeginGenerateCharacter();
    }

    private List<string> availableCharacters = new List<string>();
    /// <summary>
    /// Weapon elements from LoadElements, keyed by the lowercased first name section and then by
    /// element name.
    /// </summary>
    private Dictionary<string, Dictionary<string, WeaponElement>> weaponElements = new Dictionary<string, Dictionary<string, WeaponElement>>();
    /// <summary>
    /// Each name is prefixed with the gender to form the bundle file name and suffixed with -01 to
    /// form the material name.
    /// </summary>
    public string[] CharacterPartNames = new[] { "male_hair_01", "male_face_01", "male_novice_top_01", "male_novice_pants_01" };
    private List<CharacterPartDownload> characterPartDownloads = new List<CharacterPartDownload>();
    private List<WWW> characterAnimationDownloads = new List<WWW>();
    private WWW characterBaseDownload = null;

    public bool DisplayCharacterBaseDependencies;

    /// <summary>
    /// Seconds between automatic regenerations in Update; a value of zero or less turns
    /// regeneration off.
    /// </summary>
    public float RandomGenerationTime = 7.0f;

    /// <summary>
    /// When set, BeginGenerateCharacter also downloads the element database and SetupCharacter
    /// indexes it before the parts are fetched.
    /// </summary>
    public bool RunEmulatedGeneration;
    /// <summary>
    /// When set, bundles stay loaded after a build, so later rounds in Update skip downloading
    /// entirely.
    /// </summary>
    public bool ReuseAssetbundleGeneration;

    private float GenerationStartTime;
    private float timeSinceLastGeneration;
    /// <summary>
    /// Starts as true so Update cannot begin a second round before the first build ends;
    /// StartLoadParts clears it.
    /// </summary>
    private bool isGenerating = true;

    private void Update()
    {
        // The timer also runs during a build, so a round that takes longer than
        // RandomGenerationTime triggers the next one on the first frame after it finishes.
        // Example: with 7 s and a 9 s build, regeneration fires at once.
        timeSinceLastGeneration += Time.deltaTime;
        if (!isGenerating && RandomGenerationTime > 0.0f && timeSinceLastGeneration > RandomGenerationTime)
        {
            // The reuse path loads synchronously from the retained bundles, so isGenerating never
            // becomes true here; the other path discards everything and downloads again.
            if (ReuseAssetbundleGeneration)
            {
                GenerationStartTime = Time.realtimeSinceStartup;
                StartLoadParts();
            }
            else
            {
                CleanupLastGeneration();
                BeginGenerateCharacter();
            }
            timeSinceLastGeneration = 0;
        }
    }

    private void BeginGenerateCharacter()
    {
        isGenerating = true;
        GenerationStartTime = Time.realtimeSinceStartup;

        // The database request must be started here, because SetupCharacter waits on it when the
        // same flag is set.
        if (RunEmulatedGeneration)
        {
            PrepGenerationElements();
        }

        StartCoroutine(SetupCharacter());
    }

    private void CleanupLastGeneration()
    {
        // The lists are cleared so the next StartDownloadCharParts does not append a second set of
        // requests, which WaitForPartsReady and StartLoadParts would also process.
        characterPartDownloads.Clear();
        characterAnimationDownloads.Clear();
        characterBaseDownload = null;
        availableCharacters.Clear();
        weaponElements.Clear();
        // Unload(false) drops the bundle data but keeps assets already loaded from it, and
        // UnloadUnusedAssets then frees whatever nothing still references. Characters built
        // earlier are not destroyed here and stay in the scene.
        if (database != null && database.assetBundle != null)
        {
            database.assetBundle.Unload(false);
        }
        database = null;

        Resources.UnloadUnusedAssets();
    }

    private IEnumerator SetupCharacter()
    {
        #region Emulated Gen

        if (RunEmulatedGeneration)
        {
            var startSeconds = Time.realtimeSinceStartup;
            Debug.Log("==2== Waiting for download complete!");
            // Polls once per frame until the database request completes, since LoadElements reads
            // its asset bundle.
            while (!database.isDone) { yield return 0; }
            Debug.Log("==2== End Waiting for download complete! : " +
                (Time.realtimeSinceStartup - startSeconds)*1000 + "ms");
            LoadElements();
        }

        #endregion

        // Downloads are only started here; WaitForPartsReady runs as its own coroutine to detect
        // when they complete.
        StartDownloadCharParts();
        StartCoroutine(WaitForPartsReady());
    }

    IEnumerator WaitForPartsReady() {
        var startSeconds = Time.realtimeSinceStartup;
        Debug.Log("==5== Waiting for parts to be loaded");
        var partsReady = false;
        // Each check runs only when the previous ones hold, so animationLoader.Update is called
        // only once every bundle request is done. TrueForAll returns true on an empty list, so an
        // empty animation download list never blocks.
        do {
            if (characterBaseDownload.isDone) {
                if (characterPartDownloads.TrueForAll(w => w.WWW.isDone)) {
                    if (characterAnimationDownloads.TrueForAll(w => w.isDone) && animationLoader.Update() == 1.0f) {
                        partsReady = true;
                        // In a do-while, continue jumps to the loop condition, which is now false,
                        // so the loop exits without yielding another frame.
                        continue;
                    }
                }
            }
            yield return 0; 
        } while (!partsReady);
        Debug.Log("==5== Parts ready!: " + 
            (Time.realtimeSinceStartup - startSeconds) * 1000 + "ms");
        StartLoadParts();
    }

    void StartLoadParts()
    {
        #region Character Base

        var startSeconds = Time.realtimeSinceStartup;
        Debug.Log("==6== Loading Character Base out of Bundle");
        // All assets are read out of the bundles before UnloadAssetBundles below, because a bundle
        // must still be loaded to read from it.
        Object characterBase = characterBaseDownload.assetBundle.Load("characterbase", typeof(GameObject));
        Debug.Log("==6A== Finished loading character base out of bundle: " + 
            (Time.realtimeSinceStartup - startSeconds)*1000 + "ms");

        #endregion

        #region Character Animations

        startSeconds = Time.realtimeSinceStartup;
        Debug.Log("==6B== Loading Character Animations out of Bundles");
        var animationsHolders = new List<AnimationsHolder>();
        foreach (var w in characterAnimationDownloads) {
            // Each animation bundle's main asset must be an AnimationsHolder, or the cast throws.
            animationsHolders.Add((AnimationsHolder)w.assetBundle.mainAsset);
        }
        Debug.Log("==6B== Finished Loading Character Animations out of Bundles: " + 
            (Time.realtimeSinceStartup - startSeconds) * 1000 + "ms");

        #endregion

        #region Character Parts

        startSeconds = Time.realtimeSinceStartup;
        Debug.Log("==6C== Loading Character Parts out of Bundles");
        var allParts = new List<CharacterPart>();
        foreach (var characterPartDownload in characterPartDownloads) {
            allParts.Add(LoadCharacterPart(characterPartDownload.WWW.assetBundle, characterPartDownload.MaterialName));
        }
        Debug.Log("==6C== Finished Loading Character Parts out of Bundles: " + 
            (Time.realtimeSinceStartup - startSeconds) * 1000 + "ms");

        #endregion

        // Reused bundles stay loaded, which lets Update call StartLoadParts again later without
        // any download.
        if (!ReuseAssetbundleGeneration)
        {
            UnloadAssetBundles();
        }
        BuildCharacter(characterBase, animationsHolders, allParts);
        isGenerating = false;
    }

    /// <summary>
    /// Unload(false) leaves objects already loaded from each bundle alive, so the base, animations
    /// and parts gathered in StartLoadParts remain usable.
    /// </summary>
    private void UnloadAssetBundles() {
        characterBaseDownload.assetBundle.Unload(false);
        characterAnimationDownloads.ForEach(a => a.assetBundle.Unload(false));
        characterPartDownloads.ForEach(cp => cp.WWW.assetBundle.Unload(false));
        animationLoader.UnloadAnimations();
    }

    void BuildCharacter(Object characterBase, List<AnimationsHolder> animationsHolders, List<CharacterPart> characterParts) {
        #region Base
        var startSeconds = Time.realtimeSinceStartup;
        Debug.Log("==7A== Generating Character /w animations");
        // Each call makes a fresh copy at a random x and z between -5 and 5, so repeated rounds
        // produce separate characters.
        var characterGameObj = (GameObject)Instantiate(characterBase);
        characterGameObj.SetActiveRecursively(true);
        characterGameObj.transform.parent = null;
        characterGameObj.transform.position = new Vector3(Random.Range(-5.0f, 5.0f), 0.0f, Random.Range(-5.0f, 5.0f));
        characterGameObj.name = GameCharacter.CharName;
        // GameCharacter is the same object handed to LoadBattleAnimations, so its game object is
        // set before AttachAnimations runs.
        GameCharacter.CreatureGameObject = characterGameObj;
        Debug.Log("==7A== Finished Generating Character: " + 
            (Time.realtimeSinceStartup - startSeconds) * 1000 + "ms");

        startSeconds = Time.realtimeSinceStartup;
        Debug.Log("==7A2== Attaching animations to character(s)");
        animationLoader.AttachAnimations();
        Debug.Log("==7A2== Finished Attaching animations to character(s) : " +
            (Time.realtimeSinceStartup - startSeconds) * 1000 + "ms");
        // Blends toward the novice_changeidle clip, which must be among the animations attached
        // just above.
        characterGameObj.animation.Blend("novice_changeidle");
        #endregion

        GenerateCharacterParts(characterGameObj, characterParts);
    }

    void GenerateCharacterParts(GameObject character, List<CharacterPart> characterParts) {
        var startSeconds = Time.realtimeSinceStartup;
        Debug.Log("==7B== Generating Character Parts");
        // The lists run in parallel: materials are appended in the same order as the submesh
        // combine instances, so submesh i of the merged mesh uses material i when each part has
        // one material per submesh. Example: hair with 1 submesh and a top with 2 give submeshes
        // 0, 1 and 2 with materials hair, top0 and top1.
        var combineInstances = new List<CombineInstance>();
        var materials = new List<Material>();
        var bones = new List<Transform>();
        var allTransforms = character.GetComponentsInChildren<Transform>();
        foreach (var characterPart in characterParts) {
            var skinnedMeshRenderer = characterPart.SkinMeshRenderer;
            materials.AddRange(skinnedMeshRenderer.materials);
            for (int i = 0; i < skinnedMeshRenderer.sharedMesh.subMeshCount; i++) {
                var ci = new CombineInstance();
                ci.mesh = skinnedMeshRenderer.sharedMesh;
                ci.subMeshIndex = i;
                combineInstances.Add(ci);
            }

            // Each bone name takes the first transform in the hierarchy with exactly that name,
            // and a name with no match adds nothing; bones are ordered by part, then by name order
            // within the part.
            foreach (var boneName in characterPart.BonesNameObject.content) {
                foreach (var transform in allTransforms) {
                    if (transform.name != boneName) {
                        continue;
                    }

                    bones.Add(transform);
                    break;
                }
            }
        }
        // The character base root must carry a SkinnedMeshRenderer; its mesh is replaced with a
        // newly merged one on every build.
        var skinnedMeshRendererToBeCombined = character.GetComponent<SkinnedMeshRenderer>();
        skinnedMeshRendererToBeCombined.sharedMesh = new Mesh();
        // Passing false for mergeSubMeshes keeps one submesh per combine instance so the materials
        // line up; passing false for useMatrices copies the vertices without applying any
        // transform.
        skinnedMeshRendererToBeCombined.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
        skinnedMeshRendererToBeCombined.bones = bones.ToArray();
        skinnedMeshRendererToBeCombined.materials = materials.ToArray();
        Debug.Log("==7B== Finished Generating Character Parts: " + 
            (Time.realtimeSinceStartup - startSeconds) * 1000 + "ms");

        Debug.LogWarning("----==== FULL GENERATION COMPLETE IN " +
            (Time.realtimeSinceStartup - GenerationStartTime) * 1000 + "ms ====----");
    }

    void StartDownloadCharParts()
    {
        var startSeconds = Time.realtimeSinceStartup;
        Debug.Log("==4== Starting download/uncompress/loading char parts");
        // File names come from the lowercased gender name. Example: a gender named Male and the
        // part male_hair_01 give male_characterbase.assetbundle, male_male_hair_01.assetbundle and
        // the material name male_hair_01-01.
        string charBaseName = GameCharacter.Gender.ToString().ToLower() + "_characterbase.assetbundle";
        characterBaseDownload = WWW.LoadFromCacheOrDownload(downloadPath + charBaseName, version);
        foreach (var characterPartName in CharacterPartNames) {
            string partBundleFileName = GameCharacter.Gender.ToString().ToLower() + "_" + characterPartName + ".assetbundle";
            characterPartDownloads.Add(new CharacterPartDownload(WWW.LoadFromCacheOrDownload(downloadPath + partBundleFileName, version), characterPartName + "-01"));
        }

        animationLoader.LoadBattleAnimations(new GameCreature[] { GameCharacter });

        // The logged time covers only issuing the requests, since the downloads finish
        // asynchronously.
        Debug.Log("==4== Finished download/uncompress/loading char parts " + 
            (Time.realtimeSinceStartup - startSeconds) * 1000 + "ms");
    }

    void PrepGenerationElements() {
        var startSeconds = Time.realtimeSinceStartup;
        Debug.Log("==1== Preparing Generation Elements");
        // The bundle path is handed to CharacterElement before the database download starts.
        CharacterElement.SetAssetBundlePath(downloadPath);
        database = WWW.LoadFromCacheOrDownload(downloadPath + "CharacterElementDatabase.assetbundle", version);
        Debug.Log("==1== Completed Prep-Gen-Elements : " + 
            (Time.realtimeSinceStartup - startSeconds) * 1000 + "ms");
    }

    void LoadElements() {
        var startSeconds = Time.realtimeSinceStartup;
        Debug.Log("==3== Begin Loading Elements!");
        // The database bundle's main asset must be a CharacterElementHolder.
        var castedMainAssetbundle = (CharacterElementHolder)database.assetBundle.mainAsset;
        var count = 0;
        var weaponCount = 0;
        foreach (WeaponElement element in castedMainAssetbundle.weaponContent) {
            var nameSections = element.bundleName.Split('_');
            // Only elements whose bundle name contains the lowercase text weapon are kept, and a
            // repeated element name within the same class overwrites the earlier entry.
            if (element.bundleName.Contains("weapon")) {
                var weaponClass = nameSections[0].ToLower();
                if (!weaponElements.ContainsKey(weaponClass)) {
                    weaponElements[weaponClass] = new Dictionary<string, WeaponElement>();
                }
                weaponElements[weaponClass][element.name] = element;
                weaponCount++;
            }
        }

        sortedElements = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, CharacterElement>>>>();
        foreach (CharacterElement element in castedMainAssetbundle.content) {
            // Bundle names are split on underscores, and a name with fewer sections than the
            // indexes read below throws. Example: male_novice_top_01 gives character male, NOVICE
            // matches PlayerClass so the class is novice, and the body part is top.
            var nameSections = element.bundleName.Split('_');
            string charClass;
            var characterName = nameSections[0];
            var idx = 1;
            // A repeated first section, as in male_male_hair_01, is skipped so that the class or
            // part is read from the third section.
            if (nameSections[0] == nameSections[1]) {
                idx++;
            }

            var classInitial = nameSections[idx].ToUpper();
            // IsDefined matches enum member names case-sensitively, which is why the section is
            // upper-cased. Otherwise the class is novice, a section reading NPC is skipped, and
            // any other section is left to be read as the body part.
            if (System.Enum.IsDefined(typeof(PlayerClass), classInitial)) {
                idx++;
                charClass = classInitial.ToLower();
            }
            else {
                if (classInitial == "NPC") {
                    idx++;
                }

                charClass = PlayerClass.NOVICE.ToString().ToLower();
            }

            var bodyPart = nameSections[idx];
            if (!availableCharacters.Contains(characterName)) {
                availableCharacters.Add(characterName);
            }

            if (!sortedElements.ContainsKey(characterName)) {
                sortedElements.Add(characterName, new Dictionary<string, Dictionary<string, Dictionary<string, CharacterElement>>>());
            }

            if (!sortedElements[characterName].ContainsKey(charClass)) {
                sortedElements[characterName].Add(charClass, new Dictionary<string, Dictionary<string, CharacterElement>>());
            }

            if (!sortedElements[characterName][charClass].ContainsKey(bodyPart)) {
                sortedElements[characterName][charClass].Add(bodyPart, new Dictionary<string, CharacterElement>());
            }

            // A later element with the same name under the same character, class and part
            // overwrites the earlier one.
            sortedElements[characterName][charClass][bodyPart][element.name] = element;
            count++;
        }

        Debug.Log("Successfully loaded char element: " + count + " and weapon elements " + weaponCount);
        Debug.Log("==3== End Loading Elements! :" + 
            (Time.realtimeSinceStartup - startSeconds) * 1000 + "ms");
    }

    CharacterPart LoadCharacterPart(AssetBundle assetBundle, string bundleName) {
        var realMeshObject = (GameObject)assetBundle.Load("rendererobject", typeof(GameObject));
        // The material is looked up by the name stored in CharacterPartDownload, such as
        // male_hair_01-01, and set on the loaded object's renderer.
        realMeshObject.renderer.material = (Material)assetBundle.Load(bundleName, typeof(Material));

        var bones = (StringHolder)assetBundle.Load("bonenames", typeof(StringHolder));

        // The as-cast yields null if that renderer is not a SkinnedMeshRenderer.
        return new CharacterPart(realMeshObject.renderer as SkinnedMeshRenderer, bones);
    }

}
