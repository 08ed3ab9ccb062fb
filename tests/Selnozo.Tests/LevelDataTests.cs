/*
 * Checks the level managers and game logic against the level data that the running game loaded
 * into GamePlayParametersManager. Each test runs on the game thread through Run and builds its own
 * logic or manager objects, without going through the screens or changing the shared game's state.
 */
using System.Linq;
using Selnozo.Source.Model.Engine;
using Selnozo.Source.Model.LevelManager;
using Xunit;

namespace Selnozo.Tests
{
    /// <summary>
    /// The level managers' rules on the level data that the game loaded at start.
    /// </summary>
    [Collection("Game")]
    public class LevelDataTests
    {
        private readonly GameFixture game;

        public LevelDataTests(GameFixture game)
        {
            this.game = game;
        }

        private static GamePlayParameters Data => GamePlayParametersManager.Parameters;

        [Theory]
        [InlineData(GameMode.Arcade)]
        [InlineData(GameMode.Strategy)]
        [InlineData(GameMode.Campaign)]
        public void NewGameFillsTheBoardWithinTheRowsAndColoursOfItsData(GameMode mode)
        {
            this.game.Run(() =>
            {
                // Builds the logic class for the mode; only Campaign is given a stage, stage 4.
                GamePlayLogic logic = mode == GameMode.Arcade ? new ArcadeGamePlayLogic()
                    : mode == GameMode.Strategy ? new StrategyGamePlayLogic() : new CampaignGamePlayLogic();
                logic.NewGame(mode, mode == GameMode.Campaign ? 4 : null);
                BoardFillParameters fill;
                MarbleColor[] colors;
                // The expected fill and colours come from the same data that the mode plays:
                // Arcade and Strategy data, or the first level of campaign stage 4.
                if (mode == GameMode.Arcade) { fill = Data.ArcadeGamePlayData.BoardFillParameters; colors = Data.ArcadeGamePlayData.AllowedColors; }
                else if (mode == GameMode.Strategy) { fill = Data.StrategyGamePlayData.BoardFillParameters; colors = Data.StrategyGamePlayData.AllowedColors; }
                else { fill = Data.CampaignGamePlayData[4].LevelParameters[0].BoardFillParameters; colors = Data.CampaignGamePlayData[4].LevelParameters[0].AllowedColors; }

                for (int x = 0; x < GamePlayLogic.Width; x++)
                {
                    // Counts the filled cells of the column, whether or not they touch, and checks
                    // the count against the data's inclusive minimum and maximum.
                    int rows = Enumerable.Range(0, GamePlayLogic.Height).Count(y => logic.Board[x, y] != null);
                    Assert.InRange(rows, fill.MinRowsToFill, fill.MaxRowsToFill);
                }
                // Blockers are left out of the colour check.
                Assert.All(logic.Board.Where(m => m != null && m.Type != MarbleType.Blocker), m => Assert.Contains(m.Color, colors));
            });
        }

        [Fact]
        public void CombosAwardPowerUpsFromTheTableNeverTheSameTwiceInARow()
        {
            this.game.Run(() =>
            {
                ILevelManager[] managers = { new ArcadeLevelManager(), new StrategyLevelManager(), new CampaignLevelManager() };
                // The first power-up table of each mode, in the same order as the managers.
                PowerupAwardParameters[] tables = { Data.ArcadeGamePlayData.PowerupParameters[0], Data.StrategyGamePlayData.PowerupParameters[0], Data.CampaignGamePlayData[0].LevelParameters[0].PowerupParameters[0] };
                ((CampaignLevelManager)managers[2]).Reset(0);
                ((CampaignLevelManager)managers[2]).NextLevel();
                for (int i = 0; i < managers.Length; i++)
                {
                    // The table's MinimumCombo must earn a power-up and one combo more must not.
                    int combo = tables[i].MinimumCombo;
                    Assert.True(managers[i].CanAwardPowerup(combo));
                    Assert.False(managers[i].CanAwardPowerup(combo + 1));
                    // Starting from Regular means the first draw must not be Regular either.
                    MarbleType previous = MarbleType.Regular;
                    for (int n = 0; n < 40; n++)
                    {
                        MarbleType type = managers[i].GeneratePowerup(combo, 5).Type;
                        // Over forty draws, each power-up must come from the table and differ from
                        // the one drawn before it.
                        Assert.Contains(type, tables[i].ProbabilityParameters.Select(p => p.Powerup));
                        Assert.NotEqual(previous, type);
                        previous = type;
                    }
                }
            });
        }

        [Fact]
        public void CampaignAdvancesLevelsThenStagesAndEndsOnTheLastLevel()
        {
            this.game.Run(() =>
            {
                var manager = new CampaignLevelManager();
                // The level count of stage 0 is taken as the length of a stage.
                int levels = Data.CampaignGamePlayData[0].LevelParameters.Length;
                Assert.Equal(12, Data.CampaignGamePlayData.Length);
                // A level is complete at exactly GetMarblesToFinish marbles, not one fewer.
                Assert.False(manager.IsLevelComplete(manager.GetMarblesToFinish() - 1));
                Assert.True(manager.IsLevelComplete(manager.GetMarblesToFinish()));

                // With three levels, three calls go from (0,0) through (0,1) and (0,2) to (1,0).
                for (int i = 0; i < levels; i++) manager.NextLevel();
                Assert.Equal((1, 0), (manager.Stage, manager.Level));
                manager.NextLevel();
                // Level numbers count on across stages from 1, so with three levels, stage 1 level
                // 1 is level 5, which is levels plus two.
                Assert.Equal(levels + 2, manager.GetLevelNumber());

                // Stage 11 is the last of the twelve; moving past its last level keeps the manager
                // on stage 11.
                manager.Reset(11);
                while (!manager.IsLastLevelInThisStage()) manager.NextLevel();
                manager.NextLevel();
                Assert.True(manager.IsLastStage() && manager.IsLastLevelInThisStage());
                Assert.Equal(11, manager.Stage);
            });
        }
    }
}
