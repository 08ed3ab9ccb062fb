#region using statements

using System;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using Selnozo.Source;
using Selnozo.Source.View;
using Selnozo.Source.Model;
using Selnozo.Source.Utils;
using Selnozo.Source.Model.HighScores;
using Selnozo.Source.Model.Engine;
using Selnozo.Source.Model.LevelManager;
using Selnozo.Source.Controller;



#endregion

namespace Selnozo.Source.Screens
{
    /// <summary>
    /// This screen hosts the actual game: it drives the gameplay logic,
    /// its renderer and the input controller of the selected game mode.
    /// </summary>
    public class GamePlayScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// Mode chosen in NewGame. The logic, input controller and score table below are always
        /// replaced together there to match it.
        /// </summary>
        GameMode gameMode;        
        GamePlayLogic gameplay;
        GamePlayRenderer view;
        GameplayInputController inputController;
        #endregion

        #region Public properties
        public GamePlayLogic GamePlayLogic
        {
            get { return gameplay; }            
        }

        public GameMode GameMode
        {
            get { return gameMode; }
        }

        /// <summary>
        /// Only meaningful in Campaign. Before a game starts, or in any other mode, this returns 0.
        /// </summary>
        public int Stage
        {
            get
            {
                if (gameplay == null || GameMode != GameMode.Campaign)
                {
                    return 0;
                }

                // In Campaign NewGame creates a CampaignGamePlayLogic, so its level manager is
                // read here as a CampaignLevelManager.
                return (gameplay.LevelManager as CampaignLevelManager).Stage;
            }
        }

        public HighScoreTableID HighScoreTableID
        {
            get { return highScoreTableID; }
        }
        #endregion

        #region Private properties

        /// <summary>
        /// Holds MaxTableID until NewGame picks the table for the selected mode.
        /// </summary>
        HighScoreTableID highScoreTableID = HighScoreTableID.MaxTableID;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GamePlayScreen()
        {
            // Half a second to fade the board in, but leaving is almost instant.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.01);
        }


        /// <summary>
        /// Static, so the renderer's shared content is loaded once and reused by every game.
        /// </summary>
        public static void LoadContent()
        {
            GamePlayRenderer.LoadContent();
        }
        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game is only updated while this screen is active
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The base update runs first so IsActive and the transition state are current for this
            // frame.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                // The navigation bar shows no button hints while the board is being played.
                ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                
                // Update gameplay
                if (gameplay != null)
                {
                    gameplay.Update(gameTime);
                }
                
                // Update view
                if (view != null)
                {
                    view.Update(gameTime);
                }

                // The score is submitted while the finished game's values are still here. Progress
                // is then saved, and the saving screen is chained to return to the main menu.
                if (gameplay != null && gameplay.AnimationState == Animation.GameNotActive)
                {
                    ScreenManager.SubmitScore(highScoreTableID, gameplay.ScoreManager.Score);
                    ExitScreen();

                    PersistentGameData.SaveData();
                    ScreenManager.SavingScreen.NextScreen = ScreenManager.MainMenuScreen;
                    ScreenManager.AddScreen(ScreenManager.SavingScreen, ControllingPlayer.Value);
                }
            }

            // Hack to make the vibration go on only if the active player is playing the game and not
            // the if the player is using some other menu. The controlling player is set to null whenever
            // a menu screen is active since the ControllingPlayer of a menu screen is not the active 
            // player.
            if (ControllingPlayer != null && gameplay != null && GameSettingsManager.GameSettings.VibrateController)
            {                
                // Both motors must exist, because the feedback parameters always carry a left and
                // a right value.
                GamePadCapabilities gpCapabilities = GamePad.GetCapabilities(ControllingPlayer.Value);
                if (gpCapabilities.HasLeftVibrationMotor && gpCapabilities.HasRightVibrationMotor)
                {
                    ControllerForceFeedbackParameters cffParameters = gameplay.GetControllerForceFeedback();
                    // When a menu covers the board or takes focus, the motors are set to zero.
                    // Otherwise they would keep the last value set.
                    if (!coveredByOtherScreen && !otherScreenHasFocus)
                    {
                        GamePad.SetVibration(ControllingPlayer.Value, cffParameters.LeftValue, cffParameters.RightValue);
                    }
                    else
                    {
                        GamePad.SetVibration(ControllingPlayer.Value, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// This screen handles the game input
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                return;

            // if we don't have any input to process, punt
            if (gameplay == null || inputController == null)
                return;
       

            // A pause press only opens the menu when the logic allows it. It is never passed to
            // the input controller in the same frame.
            if (input.IsPauseGame(ControllingPlayer))
            {
                if (gameplay.CanPause())
                {
                    Sound.Play(SoundEntry.MenuSelect);
                    ScreenManager.AddScreen(ScreenManager.InGameMenuScreen, ControllingPlayer);
                }
            }
            else
            {
                inputController.Update(input, ControllingPlayer, gameTime);
            }
           
        }

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            if (view != null)
            {
                // TransitionAlpha fades the board in step with the screen transition.
                view.Draw(gameTime, TransitionAlpha);
            }
        }

        #endregion

        #region New and End Game

        /// <summary>
        /// Starts a new game of Selnozo
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="stage"></param>
        public void NewGame(GameMode mode, int? stage = null)
        {
            // get the game mode
            gameMode = mode;

            // instanciate the new game object
            switch (mode)
            {
                // Each mode pairs its own logic, input controller and high score table. Keep the
                // three in step when adding a mode.
                case GameMode.Campaign:
                    gameplay = new CampaignGamePlayLogic();
                    inputController = new CampaignGameplayInputController(gameplay);
                    highScoreTableID = HighScoreTableID.CampaignTableID;
                    break;

                case GameMode.Arcade:
                    gameplay = new ArcadeGamePlayLogic();
                    inputController = new ArcadeGameplayInputController(gameplay);
                    highScoreTableID = HighScoreTableID.ArcadeTableID;
                    break;

                case GameMode.Strategy:
                    gameplay = new StrategyGamePlayLogic();
                    inputController = new StrategyGameplayInputController(gameplay);
                    highScoreTableID = HighScoreTableID.StrategyTableID;
                    break;

                default:
                    break;
            }

            // start the new game
            gameplay.NewGame(mode, stage);
            // The renderer is built after gameplay.NewGame so it starts from the new level's
            // state.
            view = new GamePlayRenderer(gameplay);

            // start a new controller input session
            inputController.NewGame();

            // Collecting here, while a game is being set up, spends the pause before play rather
            // than a frame during it.
            GC.Collect();           
        }



        /// <summary>
        /// Ends the current game
        /// </summary>
        public void EndGame()
        {
            // cleanup game objects, nullify logic classes
            gameplay = null;

            // As in NewGame, the collection runs at a point where no frame is being played.
            GC.Collect(); 
        }

        #endregion
    }
}
