/*
 * Drives the game through stepped frames and simulated taps, clicks and back presses to check the
 * intro, tutorial, tile path, scoring, game over, audio toggles and quitting. Most tests start
 * with StartGame, advance time with Program.Wait and read the results back from the singletons.
 * Tile numbers are the main handle on the path: the opening route holds tiles 1 to 17, and each
 * grown tile takes the next number.
 */
using System.Linq;
using LORVIVIO.Economy;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Game.Tests
{
    public class PlayTests : GameTest
    {
        /// <summary>
        /// Read on every access, because a restart replaces the controller, as the identity checks
        /// in the fall-off test show.
        /// </summary>
        static GameController Game { get { return GameController.Instance; } }
        static SphereController Ball { get { return SphereController.Instance; } }

        /// <summary>
        /// Finds the tile at grid position x, z and takes its third child as the diamond; First
        /// throws if no active tile sits there.
        /// </summary>
        static DiamondController DiamondOn(int x, int z)
        {
            TileController tile = Object.FindObjectsOfType<TileController>().First(t => t.x == x && t.z == z);
            return tile.transform.GetChild(2).GetComponent<DiamondController>();
        }

        [Fact]
        public void IntroSignsInAsksForThePromotionAndOpensTheMenuAfterTwoSeconds()
        {
            Engine.LoadScene(0);
            // At 1.5 seconds the intro is still active, and one second later it has switched to
            // Main, so the switch falls between 1.5 and 2.5 seconds after the load.
            Program.Wait(1.5f);

            Assert.Equal(0, Application.targetFrameRate);
            Assert.True(GameServicesHeleper.Authenticated());
            Assert.Contains("Android: com.telbetor.promotion.Unity3d.Unity3dHelper.showPromotion()", Engine.Output);
            Assert.Equal("Intro", SceneManager.GetActiveScene().name);
            Program.Wait(1);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Equal(GameStates.MainMenu, Game.Gamestate);
            Assert.Equal(1, SoomlaStart.GetGameBootups());
        }

        [Fact]
        public void PlayGivesTheTutorialWhoseTapStartsPlayWithMusicAndColour()
        {
            StartGame();
            Program.Click("Play");
            // The tutorial state starts at once, but its hint text only appears after a second.
            Assert.Equal(GameStates.Tutorial, Game.Gamestate);
            Assert.DoesNotContain("tap to turn", Texts());
            Program.Wait(1);
            Assert.Contains("tap to turn", Texts());
            // The ball is still at z 0, to one decimal, until the tap.
            Assert.Equal(0, Ball.transform.position.z, 1);

            Program.Tap(540, 960);
            Program.Wait(1);
            Assert.Equal(GameStates.Play, Game.Gamestate);
            Assert.Equal(0, Game.points);
            AudioSource music = AudioManager.instance.GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Assert.True(music.volume > .5f);
            // Stopping and restarting the music checks that PlayMusic resumes playback after a
            // stop, not only on the first start.
            AudioManager.instance.StopMusic();
            AudioManager.instance.PlayMusic();
            Program.Wait(1.5f);
            Assert.True(music.isPlaying);
            // A zero grayscale blend and the standard red channel on a tile show play colours, in
            // contrast to the blend above 0.5 after a game over.
            Assert.Equal(0, Camera.main.GetComponent<Grayscale>().bwBlend, 2);
            Color tile = Object.FindObjectOfType<TileController>().child.GetComponent<Renderer>().material.GetColor("_MainColor");
            Assert.Equal(TileManager.Instance.StandardTileColor.r, tile.r, 2);
        }

        [Fact]
        public void PlayWithABestOfThreeStartsAtOnce()
        {
            // The best score is stored before StartGame. With a best of 3 the tutorial is skipped,
            // and the ball passes z 0.5 within half a second.
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("best_score", 3);
            StartGame();
            Program.Click("Play");
            Assert.Equal(GameStates.Play, Game.Gamestate);
            Program.Wait(.5f);
            Assert.True(Ball.transform.position.z > .5f);
        }

        [Fact]
        public void TheOpeningRouteSinksBehindTheBallAndGrowsAtItsEnd()
        {
            StartGame();
            var tiles = Object.FindObjectsOfType<TileController>();
            // The opening route is 17 tiles numbered 1 to 17 with three recorded turns, plus 50
            // low tiles counted by their name prefix.
            Assert.Equal(17, tiles.Length);
            Assert.Equal(Enumerable.Range(1, 17), tiles.Select(t => t.tileNumber).OrderBy(n => n));
            Assert.Equal(new[] { SphereController.Direction.Left, SphereController.Direction.Back, SphereController.Direction.Right }, TileManager.Instance.ballMovingDirections);
            Assert.Equal(50, Object.FindObjectsOfType<MeshRenderer>().Count(r => r.name.StartsWith("LowTile")));
            TileController first = tiles.First(t => t.tileNumber == 1);

            Play();
            Program.Wait(.5f);
            // Half a second into play, tile 18 and a fourth direction exist. The new tile's child
            // starts below y -2 and two seconds later has risen to about -2.
            TileController risen = TileManager.Instance.TileByNumber(18);
            Assert.NotNull(risen);
            Assert.True(risen.child.transform.position.y < -2);
            Assert.Equal(4, TileManager.Instance.ballMovingDirections.Count);
            Program.Wait(2);
            // Tile 1 is deactivated by then, and the held reference is still readable.
            Assert.False(first.gameObject.activeSelf);
            Assert.Equal(0, risen.child.transform.position.y + 2, 1);
        }

        [Fact]
        public void RecycledTilesDoNotBlockTheWayThePathGrows()
        {
            StartGame();
            var grown = new System.Collections.Generic.HashSet<Vector3>();
            // Where tile 18 lands is collected for seeds 0 to 11, and at least one of them must
            // put it at (0, 0, -3).
            for (int seed = 0; seed < 12; seed++)
            {
                Random.InitState(seed);
                Engine.LoadScene(1);
                Program.Step();
                for (int n = 1; n < 17; n++)
                    TileManager.Instance.TileByNumber(n).SetUp();
                TileManager.Instance.NextNewAlg();
                grown.Add(TileManager.Instance.TileByNumber(18).transform.position);
            }
            Assert.Contains(new Vector3(0, 0, -3), grown);

            Random.InitState(0);
            Engine.LoadScene(1);
            Program.Step();
            // Twenty growth steps from tile 17 reach tile 37. Range(8, 30) is 8 through 37, so
            // exactly thirty active tiles remain and tiles 1 to 7 are no longer found.
            for (int n = 0; n < 20; n++)
                TileManager.Instance.NextNewAlg();
            Assert.Equal(Enumerable.Range(8, 30), Object.FindObjectsOfType<TileController>().Select(t => t.tileNumber).OrderBy(n => n));
        }

        [Fact]
        public void ATileBoxedInOnEverySideGrowsNothingAndKeepsItsCollider()
        {
            StartGame();
            TileManager tiles = TileManager.Instance;
            // Tiles 1 to 3 are moved to the spots that box in tile 17. With no free side,
            // PutNextTile creates no tile 18 and leaves tile 17's collider enabled.
            tiles.TileByNumber(1).transform.position = new Vector3(1, 0, -1);
            tiles.TileByNumber(2).transform.position = new Vector3(3, 0, -3);
            tiles.TileByNumber(3).transform.position = new Vector3(1, 0, -5);
            tiles.PutNextTile();
            Assert.True(tiles.TileByNumber(17).myBoxCollider.enabled);
            Assert.Null(tiles.TileByNumber(18));
        }

        [Fact]
        public void TapsTurnAtTheCornersAndScore()
        {
            StartGame();
            Play();
            Program.Wait(1.4f);
            // A tap at 1.4 seconds turns the ball onto x -3 for one point. A second tap leads it
            // to z -3 for two points, with the camera following past z -3.
            Program.Tap(540, 960);
            Program.Wait(1.5f);
            Assert.Equal(1, Game.points);
            Assert.Equal(-3, Ball.transform.position.x, 0);
            Program.Tap(540, 960);
            Program.Wait(3);
            Assert.Equal(2, Game.points);
            Assert.Equal(-3, Ball.transform.position.z, 0);
            Assert.True(Camera.main.transform.position.z < -3);
            Assert.Equal(GameStates.Play, Game.Gamestate);
        }

        [Fact]
        public void QuickTapsEachScoreEvenWhenNoOtherTurnIsQueued()
        {
            StartGame();
            // Seeding after StartGame and before Play makes the route grown during play
            // repeatable.
            Random.InitState(11);
            Play();
            for (int tap = 0; tap < 12; tap++)
                Program.Tap(540, 960);
            Assert.DoesNotContain(Engine.Output, l => l.StartsWith("Exception"));
            Assert.Equal(12, Game.points);
        }

        [Fact]
        public void TwentyPointsSpeedTheBallUp()
        {
            StartGame();
            Play();
            // Nineteen points leave the speed at 2, and the twentieth raises it.
            Game.GivePoints(19);
            Program.Wait(.5f);
            Assert.Equal(2, Ball.speed);
            Game.GivePoints(1);
            Program.Wait(.5f);
            Assert.True(Ball.speed > 2);
        }

        [Fact]
        public void ADiamondOnThePathGivesFivePointsAndOneDiamond()
        {
            StartGame();
            // The text list starts empty, so any entry found at the end was added after the
            // diamond pickup.
            Engine.Build(() => new GameObject("PointsTexts").AddComponent<PointsTextController>().textObjects = new GameObject[0]);
            DiamondOn(0, 2).Show();
            Play();
            Program.Wait(1.2f);
            // The diamond on tile (0, 2) is reached within 1.2 seconds. It gives 5 points and one
            // diamond, and then it is hidden.
            Assert.Equal(5, Game.points);
            Assert.Equal(1, Game.diamonds);
            Assert.False(DiamondOn(0, 2).gameObject.activeSelf);
            Assert.Contains(PointsTextController.Instance.textObjects, t => t.transform.localPosition.y > 0);
        }

        [Fact]
        public void FallingOffEndsTheRunAndALaterTapOutsideTheUIRestarts()
        {
            StartGame();
            DiamondOn(0, 1).Show();
            Play();
            Program.Wait(2.5f);
            Assert.Equal(GameStates.GameOver, Game.Gamestate);
            // The 5 points and the 1 diamond from the tile (0, 1) pickup reach the stored best
            // score, the balance and the score report.
            Assert.Equal(5, SoomlaStart.GetBestScore());
            Assert.Equal(1, Economy.GetCurrencyBalance());
            Assert.Contains(Engine.Output, l => l.Contains("ReportScore 5"));
            Program.Wait(2);
            // The expected labels are the title, score 5, best 5, one diamond and a gift countdown
            // still in its 02:5x range.
            Assert.StartsWith("game over | 5 | BEST 5 | 1 | 02:5", Texts());
            Assert.True(Camera.main.GetComponent<Grayscale>().bwBlend > .5f);
            Assert.False(AudioManager.instance.GetComponent<AudioSource>().isPlaying);

            GameController ended = Game;
            // Taps at y 800 and 100 keep the same controller. Only the tap at 960 replaces it and
            // returns to the main menu.
            Program.Tap(540, 800);
            Program.Tap(540, 100);
            Program.Wait(1);
            Assert.Same(ended, Game);
            Program.Tap(540, 960);
            Program.Wait(1);
            Assert.NotSame(ended, Game);
            Assert.Equal(GameStates.MainMenu, Game.Gamestate);
        }

        [Fact]
        public void SoundAndMusicButtonsKeepTheirStateAcrossARestart()
        {
            StartGame();
            Program.Click("Sound");
            Program.Click("Music");
            Assert.Equal("sound off", Find<Image>("Sound").sprite.name);
            AudioSource[] pool = AudioSourcePoolManager.Instance.GetComponentsInChildren<AudioSource>();
            Program.Click("Play");
            // Both toggles are off before Play, so neither the pooled sources nor the music play.
            Assert.DoesNotContain(pool, s => s.isPlaying);
            Assert.False(AudioManager.instance.GetComponent<AudioSource>().isPlaying);
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("best_score", 7);

            // The best score written before Restart must show as BEST 7, and both toggles must
            // still read off after the reload.
            Restart();
            Assert.Equal("sound off", Find<Image>("Sound").sprite.name);
            Assert.Equal("sound off", Find<Image>("Music").sprite.name);
            Assert.True(AudioManager.soundMuted);
            Assert.Contains("BEST 7", Texts());
            Program.Click("Sound");
            Program.Click("Play");
            // With sound turned back on, at least one pooled source plays when Play is clicked.
            Assert.Contains(AudioSourcePoolManager.Instance.GetComponentsInChildren<AudioSource>(), s => s.isPlaying);
        }

        [Fact]
        public void BackTwiceWithinTwoSecondsQuitsExceptDuringPlay()
        {
            StartGame();
            Program.Run("back");
            Program.Wait(2.1f);
            // Two presses 2.1 seconds apart fall outside the two-second window and do not quit.
            Program.Run("back");
            Assert.False(Engine.Quitting);
            Play();
            // Two quick presses right after Play do not quit. After three more seconds, the same
            // pair does.
            Program.Run("back");
            Program.Run("back");
            Assert.False(Engine.Quitting);
            Program.Wait(3);
            Program.Run("back");
            Program.Run("back");
            Assert.True(Engine.Quitting);
        }
    }
}
