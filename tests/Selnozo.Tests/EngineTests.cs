/*
 * Tests drive the game engine on one shared game fixture, using two small subclasses that expose
 * the engine's protected state to assertions. Match finding is checked on a bare LogicalGameBoard.
 * The power-up and campaign tests step the logic in 20 ms updates, with a bounded loop waiting for
 * each animation state. The award test reads AwardsComponent's per-player bookkeeping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Selnozo.Source.Model.Awards;
using Selnozo.Source.Model.Engine;
using Selnozo.Source.Model.LevelManager;
using Xunit;

namespace Selnozo.Tests
{
    /// <summary>
    /// An Arcade game whose falling slot a test can fill, as AwardPowerup does.
    /// </summary>
    internal class LandingGame : ArcadeGamePlayLogic
    {
        public double RemainingStopTime => this.remainingStopTime;

        public int BrokenMarbles => this.brokenMarbles;

        /// <summary>
        /// Clearing the falling slots first leaves the given marble as the only falling one. It
        /// starts at row 0 of the column, with its screen position computed from those logical
        /// coordinates, so DropMarble sends it down that column.
        /// </summary>
        public void Load(Marble marble, int column)
        {
            this.ClearMarbleArray(this.fallingMarbles);
            marble.BoardPosition = new Point(column, 0);
            marble.Position = LogicalToBoard(column, 0);
            this.fallingMarbles[0] = marble;
            this.verticalLauncher = true;
        }
    }

    /// <summary>
    /// A campaign game whose level a test can move to, and whose broken-marble count it can set.
    /// </summary>
    internal class CampaignRun : CampaignGamePlayLogic
    {
        /// <summary>
        /// The cast lets the test move between levels and read each level's target directly.
        /// </summary>
        public CampaignLevelManager Levels => (CampaignLevelManager)this.levelManager;

        /// <summary>
        /// Setting this to the level's MarblesToFinish makes the following updates end the level
        /// without any real play.
        /// </summary>
        public int BrokenMarbles { set { this.brokenMarbles = value; } }
    }

    /// <summary>
    /// xUnit runs the tests of one collection one after another, so no two tests drive the shared
    /// game at the same time.
    /// </summary>
    [Collection("Game")]
    public class EngineTests
    {
        private readonly GameFixture game;

        public EngineTests(GameFixture game)
        {
            this.game = game;
        }

        /// <summary>
        /// The marble has no board or screen position; the board indexer or Load places it.
        /// </summary>
        private static Marble M(MarbleColor color, MarbleType type = MarbleType.Regular) => new Marble { Color = color, Type = type };

        [Fact]
        public void GroupsOfThreeMatchWithLifeMarblesButNotAcrossBlockers()
        {
            // On row 15, the reds at 0 and 1 plus the red life marble at 2 make three. The blues
            // are split by the blocker at 5 into groups of one and two, so only the red group is
            // returned.
            var board = new LogicalGameBoard(GamePlayLogic.Width, GamePlayLogic.Height);
            board[0, 15] = M(MarbleColor.Red);
            board[1, 15] = M(MarbleColor.Red);
            board[2, 15] = M(MarbleColor.Red, MarbleType.LifeRestore);
            board[4, 15] = M(MarbleColor.Blue);
            board[5, 15] = M(MarbleColor.Blue, MarbleType.Blocker);
            board[6, 15] = M(MarbleColor.Blue);
            board[7, 15] = M(MarbleColor.Blue);
            var matched = new List<List<Marble>>();

            Assert.True(board.FindSelectedMarbles(new[] { board[0, 15], board[4, 15], board[6, 15] }, matched));

            List<Marble> group = Assert.Single(matched);
            Assert.Equal(3, group.Count);
            Assert.Contains(board[2, 15], group);
        }

        [Fact]
        public void JokerTakesTheColourOfTheLargestGroup()
        {
            var board = new LogicalGameBoard(GamePlayLogic.Width, GamePlayLogic.Height);
            board[0, 15] = M(MarbleColor.Red);
            board[1, 15] = M(MarbleColor.Red);
            board[2, 15] = M(MarbleColor.Red, MarbleType.Joker);
            board[3, 15] = M(MarbleColor.Yellow);
            board[4, 15] = M(MarbleColor.Yellow);
            board[5, 15] = M(MarbleColor.Yellow);
            var matched = new List<List<Marble>>();

            // The reds beside the joker number two and the yellows three, so it takes yellow; the
            // group holds the three yellows and the joker, four in all. Its type stays Joker.
            board.FindJokerMatches(board[2, 15], matched);

            Assert.Equal(MarbleColor.Yellow, board[2, 15].Color);
            Assert.Equal(MarbleType.Joker, board[2, 15].Type);
            Assert.Equal(4, Assert.Single(matched).Count);
        }

        [Theory]
        [InlineData(MarbleType.Bomb, Animation.ExplodingBomb)]
        [InlineData(MarbleType.Joker, Animation.Breaking)]
        [InlineData(MarbleType.Colorizer, Animation.Colorizer)]
        [InlineData(MarbleType.Stopper, Animation.None)]
        [InlineData(MarbleType.ColorBomb, Animation.Breaking)]
        [InlineData(MarbleType.Lightning, Animation.Lightning)]
        [InlineData(MarbleType.TectonicCharge, Animation.Tectonic)]
        [InlineData(MarbleType.Drill, Animation.Drill)]
        [InlineData(MarbleType.BlockerBreaker, Animation.BlockerBreaker)]
        public void EachPowerUpFiresWhenItLands(MarbleType type, Animation expected)
        {
            this.game.Run(() =>
            {
                var logic = new LandingGame();
                logic.NewGame(GameMode.Arcade, null);
                var time = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(20));
                // The 2000-update cap makes a run that never reaches the start message fail
                // instead of hanging. ContinueGameFlow then dismisses that message.
                for (int i = 0; i < 2000 && logic.AnimationState != Animation.StartGameMessage; i++) logic.Update(time);
                logic.ContinueGameFlow(time);

                // A bottom row of alternating colours with one blocker, and two red marbles
                // beside the column the power-up lands in.
                logic.Board.Clear();
                // Columns with even x are green and odd x blue, so column 5 ends in blue at row
                // 15. The power-up therefore lands at row 14, beside the red marble at (4, 14).
                for (int x = 0; x < GamePlayLogic.Width; x++)
                    logic.Board[x, 15] = M(x % 2 == 0 ? MarbleColor.Green : MarbleColor.Blue);
                logic.Board[0, 15].Type = MarbleType.Blocker;
                logic.Board[3, 14] = M(MarbleColor.Red);
                logic.Board[4, 14] = M(MarbleColor.Red);
                // `before` and `brokenBefore` are the baselines for the removal and broken-count
                // checks; `scored` counts ScoreAdded events raised during the drop.
                int before = logic.Board.Count(m => m != null), brokenBefore = logic.BrokenMarbles, scored = 0;
                logic.ScoreManager.ScoreAdded += (s, e) => scored++;

                logic.Load(M(MarbleColor.Green, type), 5);
                logic.DropMarble(time);
                var seen = new List<Animation>();
                // The loop waits until a state has been recorded and the animation has returned to
                // None. `seen` keeps each state once per run of repeats.
                for (int i = 0; i < 2000 && (seen.Count == 0 || logic.AnimationState != Animation.None); i++)
                {
                    logic.Update(time);
                    if (seen.LastOrDefault() != logic.AnimationState) seen.Add(logic.AnimationState);
                }

                Assert.Contains(expected, seen);
                // A Stopper plays no animation. It shows itself only through the stop timer, and
                // it leaves no marble where it landed.
                if (type == MarbleType.Stopper)
                {
                    Assert.True(logic.RemainingStopTime > 0);
                    Assert.Null(logic.Board[5, 14]);
                }
                else if (type == MarbleType.Colorizer)
                    Assert.Equal(MarbleColor.Green, logic.Board[4, 15].Color);
                else
                    Assert.True(logic.Board.Count(m => m != null) < before);
                if (type == MarbleType.BlockerBreaker)
                    Assert.Equal(0, logic.Board.GetNumberOfBlockers());
                // The joker's and the colour bomb's one group is scored and counted once.
                if (type == MarbleType.Joker || type == MarbleType.ColorBomb)
                    Assert.Equal((1, before + 1 - logic.Board.Count(m => m != null)), (scored, logic.BrokenMarbles - brokenBefore));
            });
        }

        [Fact]
        public void CampaignLevelsEndIntoTheNextStageAndTheLastLevelWins()
        {
            this.game.Run(() =>
            {
                var logic = new CampaignRun();
                var time = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(20));
                // Both start messages are dismissed along the way. The final assert fails the test
                // if the state is not reached within 3000 updates.
                void Until(Animation state)
                {
                    for (int i = 0; i < 3000 && logic.AnimationState != state; i++)
                    {
                        if (logic.AnimationState == Animation.StartLevelMessage || logic.AnimationState == Animation.StartGameMessage)
                            logic.ContinueGameFlow(time);
                        logic.Update(time);
                    }
                    Assert.Equal(state, logic.AnimationState);
                }
                logic.NewGame(GameMode.Campaign, 0);
                Until(Animation.None);
                while (!logic.Levels.IsLastLevelInThisStage()) logic.Levels.NextLevel();
                CampaignProgressManager.Initialize();

                // On the last level of stage 0, meeting the target shows the level-complete
                // message first. Continuing shows the stage-complete message and unlocks stage 1,
                // and continuing again starts stage 1 at level 0.
                logic.BrokenMarbles = logic.Levels.GetMarblesToFinish();
                Until(Animation.LevelCompleteMessage);
                logic.ContinueGameFlow(time);
                Assert.Equal(Animation.StageCompleteMessage, logic.AnimationState);
                Assert.True(CampaignProgressManager.Progress.IsStageUnlocked(1));
                logic.ContinueGameFlow(time);
                Until(Animation.None);
                Assert.Equal((1, 0), (logic.Levels.Stage, logic.Levels.Level));

                // After Reset(11), finishing the last level of that stage ends the game in a win
                // instead of a stage message.
                logic.Levels.Reset(11);
                while (!logic.Levels.IsLastLevelInThisStage()) logic.Levels.NextLevel();
                logic.BrokenMarbles = logic.Levels.GetMarblesToFinish();
                Until(Animation.GameWinMessage);
            });
        }

        [Fact]
        public void AwardUnlocksOnceWhenProgressReachesWhatItNeeds()
        {
            this.game.Run(() =>
            {
                var awards = new AwardsComponent(this.game.Game);
                var counted = new Award { Name = "counted", ProgressNeeded = 3 };
                var single = new Award { Name = "single" };
                awards.Awards.Add(counted);
                awards.Awards.Add(single);
                int unlocked = 0;
                awards.AwardUnlocked += (s, e) => unlocked++;

                // Progress 2 of 3 leaves the award locked. Adding 1 reaches 3 and unlocks it, and
                // the further 5 raises no second event.
                awards.AddAwardProgress(counted, "Guest", 2);
                Assert.False(awards.IsAwardUnlocked(counted, "Guest"));
                awards.AddAwardProgress(counted, "Guest", 1);
                awards.AddAwardProgress(counted, "Guest", 5);
                // The single award needs the default ProgressNeeded of 1, so one UnlockAward call
                // unlocks it; with the counted award, that makes two events.
                awards.UnlockAward(single, "Guest");

                Assert.True(awards.IsAwardUnlocked(counted, "Guest"));
                Assert.True(awards.IsAwardUnlocked(single, "Guest"));
                // Progress is kept per player name, so another player has nothing unlocked.
                Assert.False(awards.IsAwardUnlocked(counted, "Other"));
                Assert.Equal(2, unlocked);
            });
        }
    }
}
