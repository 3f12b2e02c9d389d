/*
 * Builds tiny scenes around single components, or whole registered scenes, steps the frame loop
 * and checks what the components leave behind: their fields, the lines in Engine.Output and the
 * prefs file. Engine.Build and Engine.RegisterScene create the objects, and Frame or Program.Wait
 * runs them. Debug.Log, OpenURL and audio calls print text, which makes side effects visible. A
 * few facts start the full game with StartGame, or call static helpers with no scene at all.
 */
using System.Linq;
using AudienceNetwork;
using PrimitivePlus;
using SecPlayerPrefs;
using SmartLocalization;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Components that no scene of the game holds, each in a small scene of its own.
    /// </summary>
    public class ComponentTests : GameTest
    {
        /// <summary>
        /// Steps one 60th of a second. Tests step once after building, before they rely on anything
        /// a component sets up at the start.
        /// </summary>
        static void Frame()
        {
            Engine.Step(1 / 60f);
        }

        /// <summary>
        /// The PrimitivePlus cube mesh, handed to filters as sharedMesh so the tests can see
        /// whether it was changed.
        /// </summary>
        static Mesh Cube()
        {
            return PrimitivePlusMeshes.GetMeshType(PrimitivePlusType.Cube);
        }

        [Fact]
        public void SecureValuesAndObjectsComeBackAfterAReloadAndTheDemoLogsThem()
        {
            Engine.Build(() => new GameObject("Demo").AddComponent<SecurePlayerPrefsDemo>());
            Frame();
            // Debug.Log formats with the invariant culture, so the float prints as 0.1 whatever
            // culture the machine uses.
            Assert.Equal(new[] { "0.1", "True", "100", "amazing!", "True", "10", "tester" }, Engine.Output);

            // Dropping the cached prefs makes the next read come from playerprefs.json, so these
            // values only come back if the demo saved them. The last check shows the saved string
            // is not in that file as plain text.
            PlayerPrefs.Reload();
            Assert.Equal("amazing!", SecurePlayerPrefs.GetString("string"));
            Assert.Equal(0.1f, SecurePlayerPrefs.GetFloat("float"));
            Assert.True(SecurePlayerPrefs.GetBool("bool"));
            SecureplayerPrefsDemoClass stats = new SecureDataManager<SecureplayerPrefsDemoClass>("name").Get();
            Assert.Equal("tester", stats.playID);
            Assert.Equal(10, stats.type);
            // A manager under another key gives a fresh object, with incremental false.
            Assert.False(new SecureDataManager<SecureplayerPrefsDemoClass>("other").Get().incremental);
            Assert.DoesNotContain("amazing!", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.json")));
        }

        [Fact]
        public void PrimitivePlusObjectsGetTheirColliderAndTheirOwnOrASharedMaterial()
        {
            GameObject cube = null, sphere = null, arch = null;
            Engine.Build(() =>
            {
                cube = PrimitivePlusObject.CreatePrimitivePlus(PrimitivePlusType.Cube);
                sphere = PrimitivePlusObject.CreatePrimitivePlus(PrimitivePlusType.Sphere);
                arch = PrimitivePlusObject.CreatePrimitivePlus(PrimitivePlusType.Arch);
            });
            // Each shape gets its own kind of collider: a box for the cube, a sphere for the
            // sphere and a mesh collider for the arch.
            Assert.NotNull(cube.GetComponent<BoxCollider>());
            Assert.NotNull(sphere.GetComponent<SphereCollider>());
            Assert.NotNull(arch.GetComponent<MeshCollider>());
            Assert.Equal("Arch", arch.GetComponent<MeshFilter>().sharedMesh.name);

            // SetSharedMaterial keeps the very instance it is given. SetNewMaterial puts a new
            // material called New Material in place of the shared one.
            Material shared = cube.GetComponent<MeshRenderer>().sharedMaterial;
            sphere.GetComponent<PrimitivePlusMaterial>().SetSharedMaterial(shared);
            cube.GetComponent<PrimitivePlusMaterial>().SetNewMaterial();
            Assert.Same(shared, sphere.GetComponent<MeshRenderer>().sharedMaterial);
            Assert.NotSame(shared, cube.GetComponent<MeshRenderer>().sharedMaterial);
            Assert.Equal("New Material", cube.GetComponent<MeshRenderer>().sharedMaterial.name);
        }

        [Fact]
        public void VertexColoursFollowTheQuadrantsOfTheMesh()
        {
            // Four different colours let a vertex's colour show its quadrant: x < 0 is left and z
            // > 0 is upper. A vertex at (-0.5, 0, 0.5), for example, must come out white.
            Color ul = Color.white, ur = Color.black, ll = Color.gray, lr = Color.clear;
            Mesh shared = Cube();
            TileVertexColors colours = null;
            TileController tile = null;
            Engine.Build(() =>
            {
                colours = new GameObject("Colours").AddComponent<TileVertexColors>();
                colours.gameObject.AddComponent<MeshFilter>().sharedMesh = shared;
                colours._UpperLeftColor = ul;
                colours._UpperRightColor = ur;
                colours._LowerLeftColor = ll;
                colours._LowerRightColor = lr;

                tile = new GameObject("Tile").AddComponent<TileController>();
                tile.child = new GameObject("Pillar");
                tile.child.transform.SetParent(tile.transform);
                tile.child.AddComponent<MeshFilter>().sharedMesh = shared;
                tile.splashParticles = new GameObject("Splash").AddComponent<ParticleSystem>();
                DiamondController diamond = new GameObject("Diamond").AddComponent<DiamondController>();
                diamond.transform.SetParent(tile.transform);
                diamond.diamond = new GameObject("Gem");
                diamond.diamond.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
                diamond.shadow = new GameObject("Shadow");
            });
            Frame();
            // The mesh getter returns the filter's existing copy if there is one. The shared cube
            // keeping no colours shows the component coloured a copy, not the shared mesh.
            Mesh mesh = colours.GetComponent<MeshFilter>().mesh;
            for (int i = 0; i < mesh.vertices.Length; i++)
                Assert.Equal(mesh.vertices[i].x < 0 ? mesh.vertices[i].z > 0 ? ul : ll : mesh.vertices[i].z > 0 ? ur : lr, mesh.colors[i]);
            Assert.Empty(shared.colors);

            // The expected colours put the arguments in the order upper left, upper right, lower
            // left, lower right. So lr goes to the upper left and ul to the lower right.
            tile.SetColors(lr, ll, ur, ul);
            Mesh tileMesh = tile.child.GetComponent<MeshFilter>().mesh;
            for (int i = 0; i < tileMesh.vertices.Length; i++)
                Assert.Equal(tileMesh.vertices[i].x < 0 ? tileMesh.vertices[i].z > 0 ? lr : ur : tileMesh.vertices[i].z > 0 ? ll : ul, tileMesh.colors[i]);
        }

        [Fact]
        public void DemoSceneButtonsTiltTheCamera()
        {
            Button b45 = null, b90 = null;
            GameObject camera = null;
            Engine.Build(() =>
            {
                camera = new GameObject("Main Camera") { tag = "MainCamera" };
                camera.AddComponent<Camera>();
                // The camera starts at (20, 35, 10). The y checks give 35 after the first 45 press
                // but 25 after 90 then 45, so the result depends on the tilt that came before.
                camera.transform.localEulerAngles = new Vector3(20, 35, 10);
                DemoScene demo = new GameObject("Demo").AddComponent<DemoScene>();
                demo.btn45 = b45 = new GameObject("45").AddComponent<Button>();
                demo.btn90 = b90 = new GameObject("90").AddComponent<Button>();
            });
            Frame();
            b45.onClick.Invoke();
            Assert.Equal(45, camera.transform.localEulerAngles.x, 2);
            Assert.Equal(35, camera.transform.localEulerAngles.y, 2);
            b90.onClick.Invoke();
            Assert.Equal(90, camera.transform.localEulerAngles.x, 2);
            b45.onClick.Invoke();
            Assert.Equal(25, camera.transform.localEulerAngles.y, 2);
        }

        [Fact]
        public void TargetSelectorPicksATaggedTargetAndDropsItOnAnUntaggedOne()
        {
            GameObject target = null, other = null;
            RTS_Cam.RTS_Camera rts = null;
            Engine.Build(() =>
            {
                GameObject camera = new GameObject("Camera");
                // With the orthographic ray, size 5 on a 1920-pixel-high screen gives 10 / 1920
                // world units per pixel. The screen centre (540, 960) therefore looks straight
                // along z from (0, 0, -10) onto the tagged target.
                camera.transform.position = new Vector3(0, 0, -10);
                camera.AddComponent<Camera>();
                rts = camera.AddComponent<RTS_Cam.RTS_Camera>();
                camera.AddComponent<TargetSelector>().targetsTag = "Target";
                target = new GameObject("Target") { tag = "Target" };
                target.AddComponent<BoxCollider>();
                other = new GameObject("Other");
                other.transform.position = new Vector3(3, 0, 0);
                other.AddComponent<BoxCollider>();
            });
            Frame();
            // Engine.MouseDown stays set, so Input.GetMouseButtonDown(0) is true on every
            // following frame.
            Engine.MouseDown = true;
            Engine.MousePosition = new Vector3(540, 960, 0);
            Frame();
            Assert.Same(target.transform, rts.target);
            // 540 pixels above centre is 540 * 10 / 1920 = 2.8125 units up, over empty space, and
            // the target is kept.
            Engine.MousePosition = new Vector3(540, 1500, 0);
            Frame();
            Assert.Same(target.transform, rts.target);
            // 576 pixels right of centre is 576 * 10 / 1920 = 3 units, onto the untagged object at
            // x 3, which clears the target.
            Engine.MousePosition = new Vector3(540 + 3 * 1920 / 10f, 960, 0);
            Frame();
            Assert.Null(rts.target);
        }

        [Fact]
        public void LoadingFadesTheNextSceneAndIsThenDestroyed()
        {
            Grayscale next = null;
            Engine.RegisterScene(0, "Loading", () => new GameObject("Loading").AddComponent<LoadingController>().gameObject.AddComponent<DontDestroyOnLoading>());
            Engine.RegisterScene(1, "Next", () =>
            {
                GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
                camera.AddComponent<Camera>();
                next = camera.AddComponent<Grayscale>();
            });
            Engine.LoadScene(0);
            LoadingController loading = Object.FindObjectOfType<LoadingController>();
            Program.Wait(1);
            Assert.True(DontDestroyOnLoading.loaded);
            // The next scene's Grayscale ends at rampOffset -1 one second after loading starts.
            Assert.Equal(-1, next.rampOffset, 2);
            // The check uses == rather than Assert.Null because, in Unity, a destroyed Object
            // still exists as a C# reference and only its overloaded == reports it as null.
            Assert.True(loading == null);
        }

        [Fact]
        public void DontDestroyAndSoundManagerKeepTheirObjects()
        {
            Engine.RegisterScene(0, "First", () =>
            {
                new GameObject("Kept").AddComponent<DontDestroy>();
                new GameObject("Sound").AddComponent<SoundManager>();
                new GameObject("Plain");
            });
            Engine.RegisterScene(1, "Second", () => { });
            Engine.LoadScene(0);
            Frame();
            Engine.LoadScene(1);
            // Only the objects holding DontDestroy or SoundManager survive the move to the second
            // scene; Plain is gone.
            Assert.Equal(new[] { "Kept", "Sound" }, Object.FindObjectsOfType<Transform>().Select(t => t.name));
        }

        [Fact]
        public void TheImpressionProxyRaisesTheEventOnTheFrameLoop()
        {
            var ad = new NativeAd();
            int impressions = 0;
            var proxy = new NativeAdBridgeImpressionListenerProxy(ad, new AndroidJavaObject("ad"));
            // An impression arriving with no handler set must pass through the frame loop without
            // error.
            proxy.Invoke("onLoggingImpression", new object[] { null });
            Frame();
            ad.NativeAdWillLogImpression = () => impressions++;
            proxy.Invoke("onLoggingImpression", new object[] { null });
            // The event is not raised inside Invoke but on the next Frame, once. The first
            // impression came before the handler was set and is not replayed, so the count ends at
            // 1, not 2.
            Assert.Equal(0, impressions);
            Frame();
            Assert.Equal(1, impressions);
            Assert.Equal("4.11.0", SdkVersion.Build);
        }

        [Fact]
        public void CyletiaStoreSetsUpTheStoreWithItsProduct()
        {
            var store = new CyletiaStore();
            // The private controller field is read through reflection, so the product must be
            // registered by the constructor alone.
            var controller = (IStoreController)typeof(CyletiaStore).GetField("controller", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(store);
            Assert.NotNull(controller.products.WithID("zen_no_ads_id"));
        }

        [Fact]
        public void LocalizedTextFollowsALanguageChange()
        {
            Text text = null;
            Engine.Build(() =>
            {
                text = new GameObject("Label").AddComponent<Text>();
                text.gameObject.AddComponent<LocalizedText>().localizedKey = "Best";
            });
            Frame();
            Assert.Equal("best", text.text);
            // Clearing the text first shows that ChangeLanguage writes it again, rather than the
            // old value simply remaining.
            text.text = "";
            LanguageManager.Instance.ChangeLanguage("en");
            Assert.Equal("best", text.text);
        }

        [Fact]
        public void IconFontShareIconAndTheDiamondParticles()
        {
            Text icon = null;
            Image share = null;
            ParticleSystem particles = null;
            Sprite android = new Sprite { name = "android" };
            Engine.Build(() =>
            {
                icon = new GameObject("Icon").AddComponent<Text>();
                icon.gameObject.AddComponent<IconFont>();
                share = new GameObject("Share").AddComponent<Image>();
                share.gameObject.AddComponent<ShareIcon>().androidShare = android;
                particles = new GameObject("Particles").AddComponent<ParticleSystem>();
                particles.Play();
                particles.gameObject.AddComponent<DiamondParticleController>();
                new GameObject("More").AddComponent<ParticleSystem>().gameObject.AddComponent<DiamondParticleController>();
            });
            Frame();
            Assert.Equal("\ue601", icon.text);
            // Application.platform here is always Android, and the Android share sprite is the one
            // shown.
            Assert.Same(android, share.sprite);
            // Particles already playing are stopped by the first frame. Instance then drives this
            // first object, even though a second controller is present.
            Assert.False(particles.isPlaying);
            DiamondParticleController.Instance.StartParticles(new Vector3(1, 2, 3));
            Assert.True(particles.isPlaying);
            Assert.Equal(new Vector3(1, 2, 3), particles.transform.position);
        }

        [Fact]
        public void TileManagerQueriesWalkTheOpeningRoute()
        {
            StartGame();
            TileManager tiles = TileManager.Instance;
            // Along the opening route, (0, 0) is tile 1 and (-1, 3) is tile 5, while (5, 5) gives
            // 0.
            Assert.Equal(1, tiles.GetTileNumber(0, 0));
            Assert.Equal(5, tiles.GetTileNumber(-1, 3));
            Assert.Equal(0, tiles.GetTileNumber(5, 5));
            Assert.Equal(-3, tiles.TileByNumber(8).x);
            Assert.Equal(SphereController.Direction.Left, tiles.NextDirection(1, SphereController.Direction.Forward));
            Assert.Equal(SphereController.Direction.Back, tiles.NextDirection(5, SphereController.Direction.Left));
            Assert.Contains(tiles.NextDirection(17, SphereController.Direction.Right), new[] { SphereController.Direction.Forward, SphereController.Direction.Back });
            Assert.Equal(SphereController.Direction.Left, tiles.HighestNumberDirection(4));
            // Tiles 17 and 40 give Direction.None, while the next step after tile 17 may be either
            // Forward or Back.
            Assert.Equal(SphereController.Direction.None, tiles.HighestNumberDirection(17));
            Assert.Equal(SphereController.Direction.None, tiles.HighestNumberDirection(40));
        }

        [Fact]
        public void GameServicesReportANewBestOnceAndTheAchievementsReached()
        {
            SecurePlayerPrefs.SetInt("best_score", 60);
            SecurePlayerPrefs.SetInt("games_played", 100);
            GameServicesHeleper.CheckScoreAchievements();
            // Nothing is reported before AuthenticateAndroid.
            Assert.Empty(Engine.Output);

            GameServicesHeleper.AuthenticateAndroid();
            GameServicesHeleper.CheckScoreLeaderboards();
            GameServicesHeleper.CheckScoreLeaderboards();
            GameServicesHeleper.CheckScoreAchievements();
            GameServicesHeleper.CheckRoundsAchievements();
            // Two leaderboard checks with the same best of 60 report it only once. The
            // achievements for a best of 60 and 100 games played arrive in this order.
            Assert.Equal(1, Engine.Output.Count(l => l.StartsWith("PlayGames: ReportScore 60")));
            Assert.Equal(new[] { "zen_25_points_id", "zen_50_points_id", "zen_50_rounds_id", "zen_100_rounds_id" },
                Engine.Output.Where(l => l.StartsWith("PlayGames: ReportProgress")).Select(l => l.Split(' ')[2]));
        }
    }
}
