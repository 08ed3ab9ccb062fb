/*
 * Runs the rules of a falling-pair marble game on a 12 by 16 grid of Marble objects, driven once
 * per frame by Update. Update advances every marble and animation and then dispatches on
 * AnimationState, a state machine in which most handlers wait for their board animation to finish
 * before choosing the next state. A landed pair goes through ProcessMarbles, which either fires a
 * special marble or finds matching groups. Matches go to Breaking, then CompactMarbles and
 * Compacting, whose moved marbles are fed back into ProcessMarbles, so chain reactions repeat
 * until nothing happens and the state returns to None. The idle state spawns the next pair,
 * scrolls the board and pushes in new rows, while the virtual Can* checks return false in this
 * class.
 */
using System;
using System.Text;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Selnozo.Source.Model.Animations;
using Selnozo.Source.Model.LevelManager;
using Selnozo.Source.Utils;


namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// This class handles all game logic. It just uses Marble objects, do not contains any graphics.
    /// This class simulates a virtual gameboard description. The virtual board is Width x Height Marble objects.
    /// </summary>
    public class GamePlayLogic
    {
        /// <summary>
        /// Logical grid indexed [x, y]: x is the column from 0 to Width - 1, y the row from 0 at
        /// the top to Height - 1 at the bottom. Compaction moves marbles toward larger y, and new
        /// rows enter at the bottom.
        /// </summary>
        internal LogicalGameBoard Board = new LogicalGameBoard(Width, Height);
        /// <summary>
        /// Row waiting at logical y = Height, one below the board; AddNextRow copies it into the
        /// bottom row and GenerateNextRow then refills it.
        /// </summary>
        internal Marble[] NextRow = new Marble[Width];
        protected ScoreManager scoreManager = new ScoreManager();

        public const int Width = 12;
        public const int Height = 16;

        private GameMode gameMode;
        /// <summary>
        /// Current state of the game state machine; Update dispatches on it once per frame and most
        /// handlers and power-up methods overwrite it.
        /// </summary>
        internal Animation AnimationState;
        /// <summary>
        /// Set once per game by SetGameOverCondition and cleared only by NewGame; while set, the
        /// idle state neither spawns pairs nor scrolls.
        /// </summary>
        protected bool gameOverCondition = false;
        protected ILevelManager levelManager;
        protected GameBoardAnimations boardAnimations;
        protected ScoreTallyAnimation scoreTallyAnimation;

        private Vector2 scoreOffset = new Vector2(0, -60);
        private GameTime scoreFadeStart;
        private float scoreFadeFactor;

        /// <summary>
        /// Piece under player control, where slot 1 is null when the piece is a single powerup. It
        /// is emptied after landing so the idle state knows to spawn the next piece.
        /// </summary>
        protected Marble[] fallingMarbles = new Marble[2];
        /// <summary>
        /// Preview piece; PrepareFallingMarble moves it into fallingMarbles by reference and
        /// immediately generates a new one.
        /// </summary>
        protected Marble[] nextFallingMarbles = new Marble[2];
        /// <summary>
        /// Column where the next piece spawns; the move methods keep it in step with
        /// launcherPosition and DropFallingMarbles rewrites it.
        /// </summary>
        protected int lastFallingMarblePos = 5;
        protected int launcherPosition = 5;
        /// <summary>
        /// True when the current piece occupies one column (a vertical pair or a single powerup),
        /// false for a horizontal pair. PrepareNextFallingMarble reads it to avoid dealing the same
        /// piece twice.
        /// </summary>
        protected bool verticalLauncher = true;

        /// <summary>
        /// Marbles moved by the last CompactMarbles call, of which the first compactedMarblesCount
        /// entries are used; sized Width * Height because at most every cell can move.
        /// </summary>
        protected Marble[] compactedMarbles = new Marble[Width * Height];
        /// <summary>
        /// Groups of marbles to break, filled by the board's match search or by the colour bomb;
        /// each inner list is scored and animated as one group.
        /// </summary>
        protected List<List<Marble>> matchedMarbles = new List<List<Marble>>();

        protected double elapsedGameTime = 0;
        /// <summary>
        /// Vertical scroll offset of the board. IsGameOver adds it to marble positions and the
        /// falling handler subtracts it before mapping a position to a cell; the idle state grows
        /// it at the level manager's speed.
        /// </summary>
        protected float boardShift = 0;
        /// <summary>
        /// Milliseconds left on a stopper powerup; while it is positive the board does not scroll.
        /// </summary>
        protected double remainingStopTime = 0;

        /// <summary>
        /// Number of match steps since the last landing that produced nothing; when the level
        /// manager allows a powerup for this count, one is awarded and the count restarts at zero.
        /// </summary>
        private int currentCombo = 0;
        
        /// <summary>
        /// Set when a regular pair lands, so that its matches and the chain reactions after it
        /// advance currentCombo; a powerup landing clears it.
        /// </summary>
        private bool increaseCombo = false;

        /// <summary>
        /// Total marbles removed this game; the level manager uses it to compute scroll speed.
        /// </summary>
        protected int brokenMarbles = 0;
        protected int compactedMarblesCount = 0;

        protected float marbleFallSpeed;
        protected float marbleFallAcceleration;
        protected float marbleCompactSpeed;
        protected float marbleCompactAcceleration;

        /// <summary>
        /// Bomb and colorizer radii are in cells, drillBreakingForce is the number of rows below
        /// the drill that it reaches, and stopperTime is in milliseconds.
        /// </summary>
        private const int bombRadius = 3;
        private const int colorizerRadius = 3;
        private const int drillBreakingForce = 5;
        private const int stopperTime = 15000;

        /// <summary>
        /// Popup durations in milliseconds. The message states compare them with elapsedPopupTime,
        /// which they accumulate from frame time and reset to zero when they move on.
        /// </summary>
        public const double PopupTime = 3000;
        public const double LevelStartIntroPopupTime = 16000;
        public const double LevelCompletePopupTime = 3000;
        public const double StageCompletePopupTime = 4000;
        public const double GameOverPopupTime = 3618;
        public const double PopupShowTime = 300;
        public const double PopupHideTime = 1400;
        protected double elapsedPopupTime = 0;

        private const float scoreFadeDistance = 80;

        /// <summary>
        /// Tolerance RoundFloat uses to snap nearly whole coordinates before they are divided into
        /// cells.
        /// </summary>
        private static float epsilon = 0.001f;

        public GameMode GameMode
        {
            get { return this.gameMode; }
        }

        public ILevelManager LevelManager
        {
            get { return this.levelManager; }
        }

        public Marble[] FallingMarbles
        {
            get { return this.fallingMarbles; }
        }

        public Marble[] NextMarbles
        {
            get { return this.nextFallingMarbles; }
        }

        public GameBoardAnimations BoardAnimations
        {
            get { return this.boardAnimations; }
        }

        public ScoreTallyAnimation ScoreTallyAnimation
        {
            get { return this.scoreTallyAnimation; }
        }

        public float BoardShift
        {
            get { return boardShift; }
        }

        public int LauncherPosition
        {
            get { return launcherPosition; }
        }

        public bool IsVerticalLauncher
        {
            get { return verticalLauncher; }
        }

        public bool IsBoardStopped
        {
            get { return this.remainingStopTime > 0; }
        }

        public ScoreManager ScoreManager
        {
            get { return this.scoreManager; }
        }

        public double ElapsedPopupTime
        {
            get { return this.elapsedPopupTime; }
        }

        public GamePlayLogic()
        {
            // Animations and score handling are created here but levelManager is not; it must be
            // assigned before NewGame or any idle update, because both call into it.
            this.boardAnimations = new GameBoardAnimations();
            this.scoreTallyAnimation = new ScoreTallyAnimation();
            // Every score added through scoreManager starts the tally animation through
            // OnScoreAdded.
            this.scoreManager.ScoreAdded += new EventHandler<ScoreAddedEventArgs>(OnScoreAdded);
            // GameNotActive has no case in Update's switch, so until NewGame only the per-frame
            // marble and animation updates run.
            this.AnimationState = Animation.GameNotActive;
        }

        /// <summary>
        /// This method should be called by each frame to update the game state.
        /// </summary>
        ///
        public virtual void Update(GameTime gameTime)
        {
            // A null frame time leaves all state untouched.
            if (gameTime == null)
                return;

            this.elapsedGameTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            // Marbles and animations advance before the state handler runs, so the handlers'
            // IsTypeActive checks already see this frame's progress.
            Marble.UpdateStatic(gameTime);

            foreach (Marble marble in this.Board)
            {
                if (marble != null)
                    marble.Update(gameTime);
            }

            foreach (Marble marble in this.fallingMarbles)
            {
                if (marble != null)
                    marble.Update(gameTime);
            }

            this.boardAnimations.Update(gameTime);
            this.scoreTallyAnimation.Update(gameTime);

            if (this.levelManager != null)
                this.levelManager.Update(gameTime);

            // Exactly one handler runs per frame. A handler can start a new animation and state,
            // which the next frame's handler then waits on.
            switch (this.AnimationState)
            {
                case Animation.StartingGame:
                    OnStartingGameStateUpdate(gameTime);
                    break;

                case Animation.StartLevelMessage:
                    OnStartLevelMessageStateUpdate(gameTime);
                    break;
                
                case Animation.StartGameMessage:
                    OnStartGameMessageStateUpdate(gameTime);
                    break;

                case Animation.LevelCompleteMessage:
                    OnLevelCompleteMessageStateUpdate(gameTime);
                    break;

                case Animation.GameOverMessage:
                    OnGameOverMessageStateUpdate(gameTime);
                    break;

                case Animation.GameWinMessage:
                    OnGameWinMessageStateUpdate(gameTime);
                    break;

                case Animation.StageCompleteMessage:
                    OnStageCompleteMessageStateUpdate(gameTime);
                    break;

                case Animation.BoardFill:
                    OnBoardFillStateUpdate(gameTime);
                    break;

                case Animation.BoardClear:
                    OnBoardClearStateUpdate(gameTime);
                    break;

                case Animation.BoardDestroy:
                    OnBoardDestroyStateUpdate(gameTime);
                    break;

                case Animation.Breaking:
                    OnBreakingStateUpdate(gameTime);
                    break;

                case Animation.Compacting:
                    OnComactingStateUpdate(gameTime);
                    break;

                case Animation.Falling:
                    OnFallingStateUpdate(gameTime);
                    break;

                case Animation.UsingLife:
                    OnUsingLifeUpdate(gameTime);
                    break;

                case Animation.Colorizer:
                    OnColorizerStateUpdate(gameTime);
                    break;

                case Animation.ColorBomb:
                    OnColorBombStateUpdate(gameTime);
                    break;

                case Animation.ExplodingBomb:
                    OnBombStateUpdate(gameTime);
                    break;

                case Animation.Lightning:
                    OnLightningStateUpdate(gameTime);
                    break;

                case Animation.Tectonic:
                    OnTectonicStateUpdate(gameTime);
                    break;

                case Animation.Drill:
                    OnDrillStateUpdate(gameTime);
                    break;

                case Animation.BlockerBreaker:
                    OnBlockerBreakerStateUpdate(gameTime);
                    break;

                case Animation.None:
                    OnIdleStateUpdate(gameTime);
                    break;
            }

            // Game over is checked after the handler. The check is skipped once the flag is set,
            // and while the game-over, life-using or destroy sequences run, so
            // SetGameOverCondition is not re-entered.
            if (!gameOverCondition && this.AnimationState != Animation.GameOverMessage && this.AnimationState != Animation.UsingLife && this.AnimationState != Animation.BoardDestroy && this.IsGameOver())
                SetGameOverCondition(gameTime);
        }


        /// <summary>
        /// This method should be called when the user want to drop previously generated falling blocks.
        /// Each block is added to the board in the same column when the user hit 'DropMarble' key.
        /// </summary>
        public void DropMarble(GameTime gameTime)
        {
            // CanDrop returns false in this class, so a drop does nothing unless it is overridden.
            if (this.CanDrop())
                this.DropFallingMarbles(gameTime);
        }


        /// <summary>
        /// This method is called when the user wants to move the newly generated falling blocks
        /// one step to the left. If that is not possible, the method will do nothing.
        /// </summary>
        public void MoveMarbleLeft()
        {
            // The virtual check returns false here; the move itself also clamps launcherPosition
            // to the board edges.
            if (this.CanMoveLeft())
                this.MoveFallingMarblesLeft();
        }


        /// <summary>
        /// This method is called when the user wants to move the newly generated falling blocks
        /// one step to the right. If that is not possible, the method will do nothing.
        /// </summary>
        public void MoveMarbleRight()
        {
            // Same pattern as MoveMarbleLeft, using the right-hand check and the upper bound.
            if (this.CanMoveRight())
                this.MoveFallingMarblesRight();
        }


        /// <summary>
        /// This method is called when the user wants to swap the current falling marbles and the next marbles
        /// </summary>
        public void SwapCurrentAndNextMarbles()
        {
            if (this.CanSwapNext())
            {
                // The sound is panned by the first falling marble's position before the swap
                // replaces it.
                if (this.fallingMarbles[0] != null)
                    Sound.Play(SoundEntry.SwapMarbles, PositionalSounds.MarblePositionToSoundPanPosition(this.fallingMarbles[0]));

                this.SwapNextMarble();

                // Orientation follows the piece after the swap: a single marble or a pair in one
                // column counts as vertical, a pair in two columns as horizontal; the launcher
                // column is taken from the first marble.
                if (this.fallingMarbles[1] == null)
                    verticalLauncher = true;
                else if (this.fallingMarbles[0].BoardPosition.X != this.fallingMarbles[1].BoardPosition.X)
                    verticalLauncher = false;
                else
                    verticalLauncher = true;

                this.launcherPosition = this.fallingMarbles[0].BoardPosition.X;
            }
        }

        /// <summary>
        /// Returns true if the game engine can pause the game
        /// </summary>
        public virtual bool CanPause()
        {
            // Pausing is refused during the board fill, clear and destroy animations and the
            // start, level-complete, stage-complete and game-over messages; every other state,
            // GameNotActive included, may pause.
            if ((this.AnimationState == Animation.BoardClear) ||
                (this.AnimationState == Animation.BoardDestroy) ||
                (this.AnimationState == Animation.BoardFill) ||
                (this.AnimationState == Animation.GameOverMessage) ||
                (this.AnimationState == Animation.LevelCompleteMessage) ||
                (this.AnimationState == Animation.StageCompleteMessage) ||
                (this.AnimationState == Animation.StartingGame) ||
                (this.AnimationState == Animation.StartLevelMessage))
                return false;

            return true;
        }

        /// <summary>
        /// Returns a precalculated feedback
        /// </summary>
        public virtual ControllerForceFeedbackParameters GetControllerForceFeedback()
        {
            // Motor strengths depend on the current power-up state; any other state returns the
            // object exactly as it was constructed.
            ControllerForceFeedbackParameters feedback = new ControllerForceFeedbackParameters();
            switch (this.AnimationState)
            {
                case Animation.ExplodingBomb:
                    feedback.LeftValue = 0.7f;
                    break;
                case Animation.Drill:
                    feedback.RightValue = 0.9f;
                    break;
                case Animation.BlockerBreaker:
                    feedback.LeftValue = 0.7f;
                    feedback.RightValue = 0.7f;
                    break;
                case Animation.ColorBomb:
                    feedback.LeftValue = 0.7f;
                    feedback.RightValue = 0.1f;
                    break;
                case Animation.Colorizer:
                    feedback.LeftValue = 0.1f;
                    feedback.RightValue = 0.5f;
                    break;
                case Animation.Lightning:
                    feedback.LeftValue = 0.7f;
                    feedback.RightValue = 0.3f;
                    break;
                case Animation.Tectonic:
                    feedback.LeftValue = 0.5f;
                    feedback.RightValue = 0.6f;
                    break;
            }

            return feedback;
        }


        #region implementation

        /// <summary>
        /// returns false if there is nothing to drop, the last falling block has landed.
        /// </summary>
        protected virtual bool CanDrop()
        {
            // These checks return false in this class, so input is enabled only where they are
            // overridden.
            return false;
        }

        /// <summary>
        /// Returns false if the newly generated falling blokcs could not move one step to left,
        /// e.g. another block on the left or wall.
        /// </summary>
        protected virtual bool CanMoveLeft()
        {
            return false;
        }

        /// <summary>
        /// Returns false if the newly generated falling blokcs could not move one step to right,
        /// e.g. another block on the right or wall.
        /// </summary>
        protected virtual bool CanMoveRight()
        {
            return false;
        }

        /// <summary>
        /// Returns true if the current marble can be swapped with the next one
        /// </summary>
        protected virtual bool CanSwapNext()
        {
            return false;
        }


        protected virtual bool CanAddNextRow(GameTime gameTime)
        {
            // Checked on every idle frame; while it returns false, AddNextRow is never reached
            // from the idle state.
            return false;
        }

        protected virtual void DropFallingMarbles(GameTime gameTime)
        {
            // With nothing falling, both trackers return to column 5; otherwise they take the
            // first falling marble's column, so the next piece spawns where this one was dropped.
            if (this.fallingMarbles[0] == null)
            {
                this.lastFallingMarblePos = 5;
                this.launcherPosition = 5;

                return;
            }

            this.lastFallingMarblePos = this.fallingMarbles[0].BoardPosition.X;
            this.launcherPosition = this.fallingMarbles[0].BoardPosition.X;
        }

        protected virtual void MoveFallingMarblesLeft()
        {
            // Only launcherPosition is bounds-checked; lastFallingMarblePos moves with it, so the
            // next spawn column follows the cursor.
            if (this.launcherPosition > 0)
            {
                this.launcherPosition--;
                this.lastFallingMarblePos--;
            }
        }

        protected virtual void MoveFallingMarblesRight()
        {
            // The upper bound is Board.Width - 1, which is 11 on this board.
            if (this.launcherPosition < this.Board.Width - 1)
            {
                this.launcherPosition++;
                this.lastFallingMarblePos++;
            }
        }

        protected virtual void SwapNextMarble()
        {
        }

        public virtual void OnMarbleRemoved()
        {
            // brokenMarbles feeds GetBoardShiftSpeed in the idle state; each removal also advances
            // two award counters by one.
            this.brokenMarbles++;

            Selnozo.Program.Game.ScreenManager.AddAwardProgress("Me not n00b", 1);
            Selnozo.Program.Game.ScreenManager.AddAwardProgress("New way to say hooray", 1);
        }


        /// <summary>
        /// game over
        /// </summary>
        protected virtual void OnGameOverCondition(GameTime gameTime)
        {
            // SetGameOverCondition calls this at most once per game, and here it ends the game at
            // once.
            this.SetGameOver(gameTime);
        }

        protected void SetGameOver(GameTime gameTime)
        {
            // Game over runs BoardDestroy first; OnBoardDestroyStateUpdate then moves to
            // GameOverMessage, which after GameOverPopupTime reaches ContinueGameFlow and
            // GameNotActive.
            this.AnimationState = Animation.BoardDestroy;
            this.boardAnimations.StartBoardDestroyAnimation(gameTime, this, Board.Height + 1);

            Sound.Play(SoundEntry.GameOverLoose);
        }

        protected void SetGameWin(GameTime gameTime)
        {
            // OnGameWinMessageStateUpdate leaves this state when GameWinAnimation is no longer
            // active.
            this.AnimationState = Animation.GameWinMessage;
            this.boardAnimations.StartGameWinAnimation(gameTime);

            Sound.Play(SoundEntry.GameOverWin);
        }

        protected virtual void AddNextRow(GameTime gameTime)
        {
            // Every column moves up one row. A marble already in row 0 is overwritten, which
            // signals game over once the new row is in place.
            bool gameOver = false;

            Sound.Play(SoundEntry.NextRowAdded);

            // Example: column 3 with marbles in rows 14 and 15 ends with them in rows 13 and 14,
            // and row 15 receives NextRow[3]. Each moved marble's pixel position is snapped to its
            // new cell.
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (y == 0)
                    {
                        if (this.Board[x, y] != null)
                            gameOver = true;
                    }
                    else
                    {
                        this.Board[x, y - 1] = this.Board[x, y];

                        if (this.Board[x, y - 1] != null)
                            this.Board[x, y - 1].Position = GamePlayLogic.LogicalToBoard(x, y - 1);
                    }
                }
            }

            for (int x = 0; x < Width; x++)
            {
                this.Board[x, Height - 1] = this.NextRow[x];

                if (this.Board[x, Height - 1] != null)
                    this.Board[x, Height - 1].Position = GamePlayLogic.LogicalToBoard(x, Height - 1);
            }

            // A fresh preview row is generated at once, so NextRow never keeps marbles that are
            // already on the board.
            this.GenerateNextRow();

            // Game over is signalled only after the shift, so the board is consistent when the
            // handler runs.
            if (gameOver)
                this.SetGameOverCondition(gameTime);
        }

        protected virtual bool IsFallFinished()
        {
            // Falling takes no time here, so OnFallingStateUpdate settles the piece the first time
            // it is called.
            return true;
        }

        #endregion

        #region action on game state update

        protected virtual void OnStartingGameStateUpdate(GameTime gameTime)
        {
            // Runs for one frame only: the fill animation starts and the state moves to BoardFill,
            // whose handler is empty in this class.
            this.boardAnimations.StartBoardFillAnimation(gameTime, this.Board);
            this.AnimationState = Animation.BoardFill;
        }

        protected virtual void OnStartGameMessageStateUpdate(GameTime gameTime)
        {
            
        }

        protected virtual void OnStartLevelMessageStateUpdate(GameTime gameTime)
        {
            // Shared popup clock; it is zeroed here and in ContinueGameFlow when the message ends.
            this.elapsedPopupTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            double showTime = PopupTime;

            // In campaign mode, a level that has an intro message keeps the popup for
            // LevelStartIntroPopupTime instead of PopupTime. The cast expects the campaign mode to
            // use a CampaignLevelManager.
            if (this.GameMode == GameMode.Campaign)
            {
                CampaignLevelManager levelManager = this.levelManager as CampaignLevelManager;
                LevelPopupMessage levelPopupMessage = LevelPopupManager.FindLevelMessage(levelManager.Stage, levelManager.Level);

                if (levelPopupMessage != null)
                    showTime = LevelStartIntroPopupTime;
            }

            // Example: at about 16 ms per frame the default 3000 ms popup ends after roughly 188
            // frames.
            if (this.elapsedPopupTime >= showTime)
            {
                this.elapsedPopupTime = 0;
                this.ContinueGameFlow(gameTime);
            }
        }

        protected virtual void OnLevelCompleteMessageStateUpdate(GameTime gameTime)
        {
            this.elapsedPopupTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            // For this state, ContinueGameFlow only zeroes the clock and leaves AnimationState as
            // it is.
            if (this.elapsedPopupTime >= PopupTime)
            {
                this.elapsedPopupTime = 0;
                this.ContinueGameFlow(gameTime);
            }
        }

        protected virtual void OnStageCompleteMessageStateUpdate(GameTime gameTime)
        {
            this.elapsedPopupTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            // Stage completion waits the longer StageCompletePopupTime before continuing.
            if (this.elapsedPopupTime >= StageCompletePopupTime)
            {
                this.elapsedPopupTime = 0;
                this.ContinueGameFlow(gameTime);
            }
        }

        protected virtual void OnGameOverMessageStateUpdate(GameTime gameTime)
        {
            this.elapsedPopupTime += gameTime.ElapsedGameTime.TotalMilliseconds;

            // After GameOverPopupTime, ContinueGameFlow moves the game to GameNotActive.
            if (this.elapsedPopupTime >= GameOverPopupTime)
            {
                this.elapsedPopupTime = 0;
                this.ContinueGameFlow(gameTime);
            }
        }

        protected virtual void OnGameWinMessageStateUpdate(GameTime gameTime)
        {
            // Timed by the win animation rather than by the popup clock.
            if (!this.boardAnimations.IsTypeActive(typeof(GameWinAnimation)))
            {
                this.elapsedPopupTime = 0;
                this.ContinueGameFlow(gameTime);
            }
        }

        protected virtual void OnBoardFillStateUpdate(GameTime gameTime)
        {
        
        }

        protected virtual void OnBoardClearStateUpdate(GameTime gameTime)
        {

        }

        protected virtual void OnBoardDestroyStateUpdate(GameTime gameTime)
        {
            // The game-over popup starts only once the destroy animation has ended.
            if (!this.boardAnimations.IsTypeActive(typeof(BoardDestroyAnimation)))
                this.AnimationState = Animation.GameOverMessage;
        }

        protected virtual void OnBreakingStateUpdate(GameTime gameTime)
        {
            // Matched marbles stay in the grid while they break. Only after the breaking animation
            // ends are they removed, the board's selection count reset and the columns compacted.
            if (this.boardAnimations.IsTypeActive(typeof(BreakingAnimation)))
                return;

            this.ClearMatchingMarbles();
            Board.totalSelected = 0;

            CompactMarbles();
            // With nothing to move the cascade ends and play resumes; otherwise the moved marbles
            // are checked again in the Compacting state.
            if (compactedMarblesCount > 0)
                AnimationState = Animation.Compacting;
            else
                AnimationState = Animation.None;

            scoreFadeFactor = (float)((gameTime.TotalGameTime - scoreFadeStart.TotalGameTime).TotalSeconds / 500);
        }

        protected virtual void OnFallingStateUpdate(GameTime gameTime)
        {
            // Until the fall is finished the piece is left moving.
            if (!this.IsFallFinished())
                return;

            Point logicalPos;
            bool falling;

            // Example: if the lower marble of a vertical pair maps to an occupied cell, both
            // marbles are lifted by 40 units and tested again. This repeats until every marble on
            // the board's rows is over an empty cell, so a horizontal pair rests on the higher of
            // its two columns. Marbles that map above row 0 are not tested.
            do
            {
                falling = false;
                foreach (Marble marble in fallingMarbles)
                {
                    if (marble == null)
                        continue;

                    // boardShift is removed so the screen position maps to the cell in board
                    // coordinates.
                    logicalPos = GamePlayLogic.BoardToLogical(new Vector2(marble.Position.X, marble.Position.Y - boardShift));

                    if (logicalPos.Y >= 0)
                    {
                        if (logicalPos.Y >= Board.Height)
                        {
                            falling = true;
                            break;
                        }
                        else
                        {
                            if (Board[logicalPos.X, logicalPos.Y] != null)
                            {
                                falling = true;
                                break;
                            }
                        }
                    }
                }

                if (falling)
                {
                    foreach (Marble marble in fallingMarbles)
                    {
                        if (marble == null)
                            continue;

                        marble.Position = new Vector2(marble.Position.X, marble.Position.Y - 40);
                    }
                }
            } while (falling);

            foreach (Marble marble in fallingMarbles)
            {
                if (marble == null)
                    continue;

                logicalPos = GamePlayLogic.BoardToLogical(new Vector2(marble.Position.X, marble.Position.Y - boardShift));
                // A marble that can only rest above row 0 flags game over; its partner may already
                // have been placed in the grid.
                if (logicalPos.Y < 0)
                {
                    this.SetGameOverCondition(gameTime);
                }
                else
                {
                    marble.Animation = Animation.None;
                    // The falling marble object itself becomes the grid entry; its position is
                    // snapped to the cell and its rotation cleared.
                    Board[logicalPos.X, logicalPos.Y] = marble;

                    //snap marble to logical position
                    Board[logicalPos.X, logicalPos.Y].Position = GamePlayLogic.LogicalToBoard(logicalPos.X, logicalPos.Y);
                    Board[logicalPos.X, logicalPos.Y].Rotation = 0;
                }
            }

            if (this.gameOverCondition)
                return;

            // Only a regular piece arms the combo; a powerup lands with increaseCombo false, so
            // its results do not advance currentCombo.
            if ((this.fallingMarbles[0] != null) && (this.fallingMarbles[0].Type == MarbleType.Regular))
            {
                if (this.fallingMarbles[0] != null)
                    Sound.Play(SoundEntry.LandMarbles, PositionalSounds.MarblePositionToSoundPanPosition(this.fallingMarbles[0]));
                
                this.increaseCombo = true;
            }
            else
                this.increaseCombo = false;

            // The landed marbles are copied out before the falling slots are cleared, so
            // ProcessMarbles can still use them, while the next idle frame finds the slots empty
            // and spawns a new piece unless AwardPowerup has filled them first.
            Marble[] newMarbles = new Marble[this.fallingMarbles.Length];
            this.fallingMarbles.CopyTo(newMarbles, 0);
            this.ClearMarbleArray(this.fallingMarbles);


            // A landing that neither breaks nor fires anything resets both the combo and the score
            // multiplier.
            if (!this.ProcessMarbles(newMarbles, gameTime))
            {
                this.currentCombo = 0;
                this.increaseCombo = false;
                
                this.scoreManager.ResetMultiplier();
            }
        }

        protected virtual void OnComactingStateUpdate(GameTime gameTime)
        {
            // Waits until every moved marble has finished its compact animation.
            foreach (Marble marble in compactedMarbles)
            {
                if ((marble != null) && (marble.Animation == Animation.Compacting))
                    return;
            }

            // The landing sound is panned by the first moved marble; CompactMarbles fills the
            // array from index 0, and this state is only entered when at least one marble moved.
            Sound.Play(SoundEntry.LandMarbles, PositionalSounds.MarblePositionToSoundPanPosition(compactedMarbles[0]));

            // The moved marbles are rechecked for matches or powerups, which produces chain
            // reactions. When nothing happens ProcessMarbles returns to None without resetting the
            // combo or multiplier; only a fruitless landing resets those.
            this.ProcessMarbles(compactedMarbles, gameTime);
        }

        protected virtual void OnUsingLifeUpdate(GameTime gameTime)
        { 
        
        }

        protected virtual void OnColorizerStateUpdate(GameTime gameTime)
        {
            // The colorizer changes colours only, so nothing is compacted afterwards and no match
            // search runs until the next landing.
            if (this.boardAnimations.IsTypeActive(typeof(ColorizerAnimation)))
                return;

            AnimationState = Animation.None;
        }

        protected virtual void OnColorBombStateUpdate(GameTime gameTime)
        {
            if (this.boardAnimations.IsTypeActive(typeof(BreakingAnimation)))
                return;

            AnimationState = Animation.None;
        }

        protected virtual void OnBombStateUpdate(GameTime gameTime)
        {
            // The bomb already removed its marbles from the grid, so after the animation only
            // compaction remains; lightning, tectonic, drill and blocker-breaker handlers follow
            // the same pattern.
            if (this.boardAnimations.IsTypeActive(typeof(BombAnimation)))
                return;

            Board.totalSelected = 0;

            CompactMarbles();
            if (compactedMarblesCount > 0)
                AnimationState = Animation.Compacting;
            else
                AnimationState = Animation.None;
        }

        protected virtual void OnLightningStateUpdate(GameTime gameTime)
        {
            if (this.boardAnimations.IsTypeActive(typeof(LightningAnimation)))
                return;

            Board.totalSelected = 0;

            CompactMarbles();
            if (compactedMarblesCount > 0)
                AnimationState = Animation.Compacting;
            else
                AnimationState = Animation.None;
        }

        protected virtual void OnTectonicStateUpdate(GameTime gameTime)
        {
            if (this.boardAnimations.IsTypeActive(typeof(TectonicAnimation)))
                return;

            Board.totalSelected = 0;

            CompactMarbles();
            if (compactedMarblesCount > 0)
                AnimationState = Animation.Compacting;
            else
                AnimationState = Animation.None;
        }

        protected virtual void OnDrillStateUpdate(GameTime gameTime)
        {
            // ActivateDrill left its marbles in the grid, so this compaction works on whatever the
            // grid holds when the animation ends.
            if (this.boardAnimations.IsTypeActive(typeof(DrillAnimation)))
                return;

            Board.totalSelected = 0;

            CompactMarbles();
            if (compactedMarblesCount > 0)
                AnimationState = Animation.Compacting;
            else
                AnimationState = Animation.None;
        }

        protected virtual void OnBlockerBreakerStateUpdate(GameTime gameTime)
        {
            if (this.boardAnimations.IsTypeActive(typeof(BlockerBreakingAnimation)))
                return;

            Board.totalSelected = 0;

            CompactMarbles();
            if (compactedMarblesCount > 0)
                AnimationState = Animation.Compacting;
            else
                AnimationState = Animation.None;
        }

        protected virtual void OnIdleStateUpdate(GameTime gameTime)
        {
            // Once game over is flagged, no new piece spawns and the board stops scrolling.
            if (gameOverCondition)
                return;

            // A piece is spawned on the first idle frame after the previous one landed.
            if (this.IsFallingMarblesEmpty())
                this.PrepareFallingMarble();

            // Example: with 10 ms left and a 16 ms frame, the timer drops to -6 and scrolling
            // resumes in the same frame.
            if (this.remainingStopTime > 0)
                remainingStopTime -= (double)gameTime.ElapsedGameTime.TotalMilliseconds;

            // Scroll speed comes from the level manager, based on how full the board is and how
            // many marbles have been broken, and is multiplied by the frame's milliseconds.
            if (remainingStopTime <= 0)
                boardShift = boardShift + this.levelManager.GetBoardShiftSpeed(Board.GetFillPercent(), this.brokenMarbles) * (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // The new row is pushed in only on a frame where CanAddNextRow reports true.
            if (this.CanAddNextRow(gameTime))
                this.AddNextRow(gameTime);
        }

        protected virtual void OnScoreAdded(object sender, ScoreAddedEventArgs eventArgs)
        {
            // The tally animates from the score before the addition, counting up by the amount
            // added.
            this.scoreTallyAnimation.Start(eventArgs.PreviousScore, eventArgs.AddedScore);
        }

        #endregion

        /// <summary>
        /// Maps a cell to the pixel position of its top-left corner, with no board shift; for
        /// example cell (2, 3) maps to (2 * Marble.Width, 3 * Marble.Height).
        /// </summary>
        public static Vector2 LogicalToBoard(int x, int y) { return new Vector2(x * Marble.Width, y * Marble.Height); }


        public static Point BoardToLogical(Vector2 screen)
        {
            // Inverse of LogicalToBoard: coordinates are snapped by RoundFloat, divided by the
            // cell size and truncated toward zero by the int cast, so a small negative value gives
            // 0 rather than -1.
            return new Point((int)(GamePlayLogic.RoundFloat(screen.X) / Marble.Width), (int)(GamePlayLogic.RoundFloat(screen.Y) / Marble.Height));
        }

        private static float RoundFloat(float input)
        {
            // Snaps values that lie within epsilon of a whole number. Example: 79.9995 has
            // fraction 0.9995 and 1 - 0.9995 < 0.001, so it returns 80; 80.0004 returns 80; 80.5
            // is returned unchanged.
            int intCast = (int)input;
            float result = input - intCast;
            if (result == 0)
                return input;

            if (result < epsilon)
                return intCast;

            if (1 - result < epsilon)
                return intCast + 1;

            return input;
        }

        #region testing

        private void moveCursor()
        {
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // Prints the grid row by row from the top, with each marble's colour or a placeholder
            // for an empty cell.
            for (int i = 0; i < Height; i++)
            {
                for (int j = 0; j < Width; j++)
                {
                    if (Board[j, i] == null)
                        builder.Append("--null-- ");
                    else
                        builder.Append(Board[j, i].Color.ToString() + " ");
                }
                builder.AppendLine();
            }
            builder.AppendLine();
            return builder.ToString();
        }

        #endregion

        private bool IsGameOver()
        {
            // Each column's scan stops at its topmost marble. The game is over when that marble,
            // shifted by boardShift, lies above the board's top edge.
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if (Board[x, y] != null)
                    {
                        if (Board[x, y].Position.Y + boardShift < 0)
                            return true;
                        else
                            break;
                    }
                         
                }
            }
            return false;
        }

        public virtual void NewGame(GameMode mode, int? stage)
        {
            // Order matters. The level manager is reset before FillBoard and the generators read
            // its parameters, and PrepareNextFallingMarble runs before PrepareFallingMarble, which
            // consumes that preview and generates a fresh one.
            this.gameMode = mode;

            this.scoreManager.Reset();
            // A null stage starts the level manager at stage 0.
            this.levelManager.Reset(stage.HasValue ? stage.Value : 0);

            this.gameOverCondition = false;
            this.ResetData();
            Board.Clear();
            this.FillBoard();
            this.GenerateNextRow();
            this.PrepareNextFallingMarble();
            this.PrepareFallingMarble();

            this.elapsedGameTime = 0;
            // The next Update starts the fill animation from this state.
            this.AnimationState = Animation.StartingGame;
        }

        public virtual void ContinueGameFlow(GameTime gameTime)
        {
            // Only the game-over, win and start-game messages change state here; every other state
            // keeps its value and just gets a zeroed popup clock.
            this.elapsedPopupTime = 0;
            if ((this.AnimationState == Animation.GameOverMessage) || (this.AnimationState == Animation.GameWinMessage))
                this.AnimationState = Animation.GameNotActive;
            else if (this.AnimationState == Animation.StartGameMessage)
                this.AnimationState = Animation.None;
        }

        #region auxiliary methods

        #region marble movement and generating methods
        /// <summary>
        /// If we dropped a falling marble on the board, we need to clear the falling marbles
        /// for using them for further falling blokcs. This method clear them.
        /// </summary>
        protected void ClearMarbleArray(Marble[] array)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = null;
            }
        }

        protected bool IsFallingMarblesEmpty()
        {
            for (int i = 0; i < fallingMarbles.Length; i++)
            {
                if (fallingMarbles[i] != null)
                {
                    return false;
                }
            }
            return true;
        }

        protected void PrepareFallingMarble()
        {
            // A horizontal pair occupies lastFallingMarblePos and the column to its right, so from
            // the last column it moves one column left to stay on the board; launcherPosition
            // moves with it.
            if (this.lastFallingMarblePos == 11)
            {
                if ((this.nextFallingMarbles[0] != null) && (this.nextFallingMarbles[1] != null))
                {
                    if ((this.nextFallingMarbles[0].BoardPosition.X != this.nextFallingMarbles[1].BoardPosition.X))
                    {
                        this.lastFallingMarblePos--;
                        this.launcherPosition--;
                    }
                }
            }

            // An empty preview is generated first, so there is something to move into the falling
            // slots.
            if ((this.nextFallingMarbles[0] == null) && (this.nextFallingMarbles[1] == null))
                this.PrepareNextFallingMarble();

            if (this.nextFallingMarbles[1] == null)
            {
                this.nextFallingMarbles[0].BoardPosition.X = this.lastFallingMarblePos;
                this.verticalLauncher = true;
            }
            else if (this.nextFallingMarbles[0].BoardPosition.X != this.nextFallingMarbles[1].BoardPosition.X)
            {
                // For a horizontal pair both marbles shift by the same amount, so they stay
                // adjacent. Example: a preview at columns 5 and 6 with lastFallingMarblePos 3
                // gives diff 2 and columns 3 and 4.
                int diff = nextFallingMarbles[0].BoardPosition.X - this.lastFallingMarblePos;
                this.nextFallingMarbles[0].BoardPosition.X = this.lastFallingMarblePos;
                this.nextFallingMarbles[1].BoardPosition.X -= diff;

                this.verticalLauncher = false;
            }
            else
            {
                this.nextFallingMarbles[0].BoardPosition.X = this.lastFallingMarblePos;
                this.nextFallingMarbles[1].BoardPosition.X = this.lastFallingMarblePos;

                this.verticalLauncher = true;
            }

            // The preview marbles become the falling marbles by reference and get pixel positions
            // from their cells; a new preview is generated right after.
            for (int i = 0; i < this.nextFallingMarbles.Length; i++)
            {
                this.fallingMarbles[i] = this.nextFallingMarbles[i];

                if (fallingMarbles[i] != null)
                    this.fallingMarbles[i].Position = GamePlayLogic.LogicalToBoard(this.fallingMarbles[i].BoardPosition.X, this.fallingMarbles[i].BoardPosition.Y);
            }

            this.PrepareNextFallingMarble();
        }

        protected void PrepareNextFallingMarble()
        {
            Marble block, block2;
            int blockPos;
            // Half the time the preview is a horizontal pair at columns 5 and 6, linked right to
            // left; otherwise it is a vertical pair in column 6, rows 0 and 1, linked bottom to
            // top. Each branch regenerates while the new pair has the current piece's orientation
            // and the same colour in both slots, so the same piece is not dealt twice in a row.
            if (SelnozoGame.Rand.Next(2) == 0)
            {
                do
                {
                    this.levelManager.GenerateFallingMarble(this.Board.GetFillPercent(), out block, out block2);

                    blockPos = 5;
                    block.BoardPosition.X = blockPos;
                    block.BoardPosition.Y = 0;
                    block.Link = MarbleLink.RightLink;
                    this.nextFallingMarbles[0] = block;

                    block2.BoardPosition.X = blockPos + 1;
                    block2.BoardPosition.Y = 0;
                    block2.Link = MarbleLink.LeftLink;
                    this.nextFallingMarbles[1] = block2;
                } while ((!verticalLauncher) && 
                         (fallingMarbles[0] != null) &&
                         (nextFallingMarbles[0] != null) &&
                         (fallingMarbles[0].Color == nextFallingMarbles[0].Color) && 
                         (fallingMarbles[1] != null) &&
                         (nextFallingMarbles[1] != null) && 
                         (fallingMarbles[1].Color == nextFallingMarbles[1].Color));
            }
            else
            {
                do
                {
                    this.levelManager.GenerateFallingMarble(this.Board.GetFillPercent(), out block, out block2);

                    blockPos = 6;
                    block.BoardPosition.X = blockPos;
                    block.BoardPosition.Y = 0;
                    block.Link = MarbleLink.BottomLink;
                    this.nextFallingMarbles[0] = block;

                    block2.BoardPosition.X = blockPos;
                    block2.BoardPosition.Y = 1;
                    block2.Link = MarbleLink.TopLink;
                    this.nextFallingMarbles[1] = block2;
                } while ((verticalLauncher) && 
                         (fallingMarbles[0] != null) &&
                         (nextFallingMarbles[0] != null) &&
                         (fallingMarbles[0].Color == nextFallingMarbles[0].Color) &&
                         (fallingMarbles[1] != null) &&
                         (nextFallingMarbles[1] != null) && 
                         (fallingMarbles[1].Color == nextFallingMarbles[1].Color));
            }
        }

        private void AwardPowerup()
        {
            Marble[] destinationMarble;

            // A powerup replaces the falling slots when they are empty or hold a regular pair, or
            // when both the falling and preview slots already hold non-regular marbles; otherwise
            // it replaces the preview. Right after a landing the falling slots are empty, so they
            // receive it.
            if (this.fallingMarbles[0] == null)
                destinationMarble = fallingMarbles;
            else if (this.fallingMarbles[0].Type == MarbleType.Regular)
                destinationMarble = fallingMarbles;
            else
            {
                if ((this.nextFallingMarbles[0] != null) && (this.nextFallingMarbles[0].Type != MarbleType.Regular))
                    destinationMarble = fallingMarbles;
                else
                    destinationMarble = nextFallingMarbles;
            }
            

            // The level manager picks the powerup from the combo count and the number of blockers
            // on the board.
            Marble powerup = this.levelManager.GeneratePowerup(currentCombo, this.Board.GetNumberOfBlockers());

            powerup.BoardPosition.X = this.lastFallingMarblePos;
            powerup.BoardPosition.Y = 0;

            powerup.Position = GamePlayLogic.LogicalToBoard(powerup.BoardPosition.X, powerup.BoardPosition.Y);
            powerup.Link = MarbleLink.NoLink;

            // The whole destination pair is discarded and the powerup becomes a single unlinked
            // marble in slot 0, which is why the launcher turns vertical.
            this.ClearMarbleArray(destinationMarble);
            destinationMarble[0] = powerup;

            this.verticalLauncher = true;

            Sound.Play(SoundEntry.PowerupAwarded);
            Selnozo.Program.Game.ScreenManager.AddAwardProgress("Anabolicious", 1);
        }
        #endregion

        #region marble playing area method

        /// <summary>
        /// Scores, marks and animates each matched group and then enters Breaking; the grid cells
        /// are emptied only after the animation, in OnBreakingStateUpdate.
        /// </summary>
        protected virtual void BreakMarbles(GameTime gameTime)
        {
            // With no groups, nothing happens and the state is left as it was.
            if (this.matchedMarbles.Count <= 0)
                return;

            Marble panPositionMarble = null;
            int marblesScore;
            bool fadeTextToLeft;
            Marble linkedMarble;
            foreach (List<Marble> marbles in this.matchedMarbles)
            {
                // The first marble of the first group sets the pan of the single break sound
                // played after the loop.
                if (panPositionMarble == null)
                    panPositionMarble = marbles[0];

                marblesScore = scoreManager.AddBreakingScore(marbles);

                this.boardAnimations.StartPopupScoreAnimation(gameTime, marbles[0].Position, Marble.MarbleColorToColor(marbles[0].Color), marblesScore);

                // One random direction for the score text per group, shared by all of its marbles.
                fadeTextToLeft = SelnozoGame.Rand.Next(2) == 0;
                foreach (Marble marble in marbles)
                {
                    // A broken marble's partner loses its link so it compacts on its own.
                    if (marble.Link != MarbleLink.NoLink)
                    {
                        linkedMarble = this.Board.GetLinkedMarble(marble);
                        if (linkedMarble != null)
                            linkedMarble.Link = MarbleLink.NoLink;
                    }

                    if (marble.Type == MarbleType.Blocker)
                        Selnozo.Program.Game.ScreenManager.AddAwardProgress("Another brick off the wall", 1);

                    // Each marble is marked broken here but stays in the grid until
                    // ClearMatchingMarbles runs.
                    marble.Break(fadeTextToLeft);
                    this.OnMarbleRemoved();
                }

                this.boardAnimations.StartBreakingAnimation(gameTime, marbles);
                // After the loop scoreFadeStart holds the frame time of this call.
                scoreFadeStart = gameTime;
            }

            if (panPositionMarble != null)
                Sound.Play(SoundEntry.BreakMarbles, PositionalSounds.MarblePositionToSoundPanPosition(panPositionMarble));
            AnimationState = Animation.Breaking;
        }

        /// <summary>
        /// Drops marbles into empty cells below them in three passes and records every moved
        /// marble; callers enter Compacting only when compactedMarblesCount is positive.
        /// </summary>
        protected virtual void CompactMarbles()
        {
            // clear compacted marbles array
            this.compactedMarblesCount = 0;

            for (int i = 0; i < this.compactedMarbles.Length; i++)
                this.compactedMarbles[i] = null;


            // calculate compaction positions for single marbles
            Marble marble, linkedMarble; 
            int shiftRows;
            bool updatedMarble;

            // Pass one scans each column upward from the bottom, and a marble's compactRows is the
            // number of empty cells below it. Example: marbles at rows 15, 13 and 11 with rows 14
            // and 12 empty get 0, 1 and 2.
            for (int x = 0; x < Width; x++)
            {
                shiftRows = 0;

                for (int y = Height - 1; y >= 0; y--)
                {
                    marble = this.Board[x, y];
                    if (marble == null)
                        shiftRows++;
                    else
                        marble.compactRows = shiftRows;
                }
            }


            // calculate compaction positions for linked marbles
            do
            {
                // Pass two makes horizontally linked partners fall the same distance. Vertical
                // links need no adjustment, because two adjacent cells in one column already share
                // a count. The pass repeats until no count changes, since holding back one marble
                // can hold back another pair.
                updatedMarble = false;
                for (int x = 0; x < Width; x++)
                {
                    for (int y = Height - 1; y >= 0; y--)
                    {
                        marble = this.Board[x, y];
                        if ((marble != null) && (marble.Link != MarbleLink.NoLink) && (marble.Link != MarbleLink.BottomLink) && (marble.Link != MarbleLink.TopLink))
                        {
                            linkedMarble = Board.GetLinkedMarble(marble);
                            if ((linkedMarble != null) && (linkedMarble.compactRows < marble.compactRows))
                            {
                                updatedMarble = true;

                                // shiftRows is negative here and is applied to this marble and
                                // every marble above it, keeping the stack intact. Example:
                                // partner 1 and this marble 3 give -2, so this marble falls 1 row
                                // and each marble above it falls 2 rows less.
                                shiftRows = linkedMarble.compactRows - marble.compactRows;

                                for (int ny = y; ny >= 0; ny--)
                                {
                                    if (this.Board[x, ny] != null)
                                        this.Board[x, ny].compactRows += shiftRows;
                                }
                            }
                        }
                    }
                }
            }
            while (updatedMarble);

            
            // compact marbles
            for (int x = 0; x < Width; x++)
            {
                // Pass three moves marbles bottom-up, so lower marbles vacate their cells before
                // anything lands in them. Each moved marble starts its compact animation over
                // shiftRows * Marble.Width and is recorded for the Compacting state.
                for (int y = Height - 1; y >= 0; y--)
                {
                    if (this.Board[x, y] != null)
                    {
                        shiftRows = this.Board[x, y].compactRows;

                        if (shiftRows > 0)
                        {
                            this.Board[x, y + shiftRows] = this.Board[x, y];
                            this.Board[x, y] = null;

                            if (this.Board[x, y + shiftRows] != null)
                            {
                                this.Board[x, y + shiftRows].Compact(shiftRows * Marble.Width, marbleCompactSpeed, marbleCompactAcceleration);
                                this.compactedMarbles[this.compactedMarblesCount++] = this.Board[x, y + shiftRows];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// From a array of Marble objects, activates powerups or finds and breaks matching marbles.
        /// Returns true if a powerup was activated or marbles were broken.
        /// </summary>
        private bool ProcessMarbles(Marble[] marbles, GameTime gameTime)
        {
            bool specialMarbleFound = false;

            // Every special marble in the array fires in order; if several fire, the state set by
            // the last one stands. Any special marble skips the normal match search for this
            // batch.
            foreach (Marble marble in marbles)
            {
                if (marble == null)
                    continue;

                if (marble.Type == MarbleType.Bomb)
                {
                    this.ExplodeBomb(marble, gameTime);
                    specialMarbleFound = true;
                }
                else if (marble.Type == MarbleType.Joker)
                {
                    this.ActivateJoker(marble, gameTime);
                    specialMarbleFound = true;
                }
                else if (marble.Type == MarbleType.Colorizer)
                {
                    this.ActivateColorizer(marble, gameTime);
                    specialMarbleFound = true;
                }
                else if (marble.Type == MarbleType.Stopper)
                {
                    this.ActivateStopper(marble, gameTime);
                    specialMarbleFound = true;
                }
                else if (marble.Type == MarbleType.ColorBomb)
                {
                    this.ExplodeColorBomb(marble, gameTime);
                    specialMarbleFound = true;
                }
                else if (marble.Type == MarbleType.Lightning)
                {
                    this.LightningBolt(marble, gameTime);
                    specialMarbleFound = true;
                }
                else if (marble.Type == MarbleType.TectonicCharge)
                {
                    this.ExplodeTectonicCharge(marble, gameTime);
                    specialMarbleFound = true;
                }
                else if (marble.Type == MarbleType.Drill)
                {
                    this.ActivateDrill(marble, gameTime);
                    specialMarbleFound = true;
                }
                else if (marble.Type == MarbleType.BlockerBreaker)
                {
                    this.ActivateBlockerBreaker(marble, gameTime);
                    specialMarbleFound = true;
                }
            }

            if (!specialMarbleFound)
            {
                // The board fills matchedMarbles from the given marbles.
                this.Board.FindSelectedMarbles(marbles, this.matchedMarbles);

                if (matchedMarbles.Count > 0)
                {
                    this.BreakMarbles(gameTime);
                    specialMarbleFound = true;

                    // The combo counts each match step after a regular landing, including chain
                    // steps from compaction. Example: if CanAwardPowerup becomes true at 3, a
                    // landing match followed by two chain matches awards a powerup and resets the
                    // count.
                    if (this.increaseCombo)
                    {
                        currentCombo++;
                        if (levelManager.CanAwardPowerup(currentCombo))
                        {
                            AwardPowerup();
                            currentCombo = 0;
                        }
                    }
                }
            }

            // Any result raises the score multiplier by one step, and a cheer message appears at
            // the first marble's position if one exists for the new multiplier.
            if (specialMarbleFound)
            {
                scoreManager.IncreaseMultiplier(); 
                string cheerMessage = CheerMessages.GetMessage(scoreManager.Multiplier);
                if (cheerMessage != null)
                    this.boardAnimations.StartCheerMessageAnimation(gameTime, marbles[0].Position, Color.White, cheerMessage);
            }
            else
                AnimationState = Animation.None;
            
            return specialMarbleFound;
        }

        protected void SetGameOverCondition(GameTime gameTime)
        {
            // The guard lets game over fire at most once until NewGame clears the flag.
            if (this.gameOverCondition)
                return;

            this.gameOverCondition = true;
            this.OnGameOverCondition(gameTime);
        }

        /// <summary>
        /// Removes the matched marbles from the board after they have been broken.
        /// </summary>
        private void ClearMatchingMarbles()
        {
            // Cells are found from each marble's BoardPosition, so that position must still match
            // the marble's grid cell.
            foreach (List<Marble> marbles in this.matchedMarbles)
            {
                foreach (Marble marble in marbles)
                {
                    if (marble == null)
                        continue;

                    Board[marble.BoardPosition.X, marble.BoardPosition.Y] = null;
                }
            }
        }

        /// <summary>
        /// Removes every marble inside a radius-3 circle around the bomb's cell, scores them as one
        /// group and starts the bomb animation; compaction follows in OnBombStateUpdate.
        /// </summary>
        private void ExplodeBomb(Marble marble, GameTime gameTime)
        {
            int x, y;
            int origX, origY;
            int x1, x2, y1, y2;
            List<Marble> marbles = new List<Marble>();

            origX = marble.BoardPosition.X;
            origY = marble.BoardPosition.Y;
            x1 = marble.BoardPosition.X - bombRadius;
            x2 = marble.BoardPosition.X + bombRadius;
            y1 = marble.BoardPosition.Y - bombRadius;
            y2 = marble.BoardPosition.Y + bombRadius;

            // Clamping keeps the bounding square on the board, and the circle test below trims its
            // corners.
            if (x1 < 0) x1 = 0;
            else if (x1 >= Width) x1 = Width - 1;
            if (x2 < 0) x2 = 0;
            else if (x2 >= Width) x2 = Width - 1;
            if (y1 < 0) y1 = 0;
            else if (y1 >= Height) y1 = Height - 1;
            if (y2 < 0) y2 = 0;
            else if (y2 >= Height) y2 = Height - 1;

            for (x = x1; x <= x2; x++)
            {
                for (y = y1; y <= y2; y++)
                {
                    // Example: with the bomb at (5, 10) the square covers columns 2 to 8 and rows
                    // 7 to 13; cell (7, 12) gives 4 + 4 = 8, at most 9, and is removed, while (8,
                    // 12) gives 9 + 4 = 13 and stays.
                    if ((Board[x, y] != null) &&
                       ((x - origX) * (x - origX) + (y - origY) * (y - origY) <= bombRadius * bombRadius))
                    {
                        if (Board[x, y].Link != MarbleLink.NoLink)
                        {
                            Marble linkedMarble = this.Board.GetLinkedMarble(Board[x, y]);
                            if (linkedMarble != null)
                                linkedMarble.Link = MarbleLink.NoLink;
                        }

                        marbles.Add(Board[x, y]);

                        if (Board[x, y].Type == MarbleType.Blocker)
                            Selnozo.Program.Game.ScreenManager.AddAwardProgress("Another brick off the wall", 1);

                        Board[x, y] = null;

                        this.OnMarbleRemoved();
                    }
                }
            }

            // The removed marbles are scored once, as a single group, after they have already left
            // the grid.
            this.ScoreManager.AddBreakingScore(marbles);
            Vector2 pos = LogicalToBoard(origX, origY);
            pos.X += Marble.Width / 2;
            pos.Y += Marble.Height / 2;
            // The animation is centred on the middle of the bomb's cell.
            boardAnimations.StartBombAnimation(gameTime, pos);

            Sound.Play(SoundEntry.BombExplosion, PositionalSounds.MarblePositionToSoundPanPosition(marble));
            AnimationState = Animation.ExplodingBomb;
        }

        /// <summary>
        /// When the joker finds matches, BreakMarbles scores and breaks every matched group.
        /// </summary>
        private void ActivateJoker(Marble jokerMarble, GameTime gameTime)
        {
            // FindJokerMatches fills matchedMarbles. When it finds nothing the joker stays in the
            // grid and play resumes.
            this.Board.FindJokerMatches(jokerMarble, matchedMarbles);

            if (matchedMarbles.Count > 0)
            {
                Sound.Play(SoundEntry.Joker, PositionalSounds.MarblePositionToSoundPanPosition(jokerMarble));
                this.BreakMarbles(gameTime);
            }
            else
            {
                AnimationState = Animation.None;
            }
        }

        private void ActivateColorizer(Marble colorizerMarble, GameTime gameTime)
        {
            int origX, origY;
            int x, y;
            int x1, x2, y1, y2;

            origX = colorizerMarble.BoardPosition.X;
            origY = colorizerMarble.BoardPosition.Y;
            // Uses the same clamped radius-3 circle as the bomb.
            x1 = colorizerMarble.BoardPosition.X - colorizerRadius;
            x2 = colorizerMarble.BoardPosition.X + colorizerRadius;
            y1 = colorizerMarble.BoardPosition.Y - colorizerRadius;
            y2 = colorizerMarble.BoardPosition.Y + colorizerRadius;

            if (x1 < 0) x1 = 0;
            else if (x1 >= Width) x1 = Width - 1;
            if (x2 < 0) x2 = 0;
            else if (x2 >= Width) x2 = Width - 1;
            if (y1 < 0) y1 = 0;
            else if (y1 >= Height) y1 = Height - 1;
            if (y2 < 0) y2 = 0;
            else if (y2 >= Height) y2 = Height - 1;

            for (x = x1; x <= x2; x++)
            {
                for (y = y1; y <= y2; y++)
                {
                    if ((Board[x, y] != null) &&
                       ((x - origX) * (x - origX) + (y - origY) * (y - origY) <= colorizerRadius * colorizerRadius))
                    {
                        // Every marble in the circle takes the colorizer's colour; locked marbles
                        // keep their type and all others become regular. The colorizer's own cell
                        // is inside the circle, so the marble there is converted as well.
                        Board[x, y].Color = colorizerMarble.Color;
                        if (Board[x, y].Type != MarbleType.Locked)
                            Board[x, y].Type = MarbleType.Regular;
                    }
                }
            }

            Vector2 pos = LogicalToBoard(origX, origY);
            pos.X += Marble.Width / 2;
            pos.Y += Marble.Height / 2;
            boardAnimations.StartColorizerAnimation(gameTime, pos, colorizerMarble.Color);

            Sound.Play(SoundEntry.Colorizer, PositionalSounds.MarblePositionToSoundPanPosition(colorizerMarble));
            AnimationState = Animation.Colorizer;
        }

        private void ActivateStopper(Marble stopperMarble, GameTime gameTime)
        {
            // The stopper's cell is emptied without compaction, and the 15000 ms scroll pause
            // begins at once.
            Vector2 pos = LogicalToBoard(stopperMarble.BoardPosition.X, stopperMarble.BoardPosition.Y);
            pos.X += Marble.Width / 2;
            pos.Y += Marble.Height / 2;
            boardAnimations.StartStopperAnimation(gameTime, pos);

            Sound.Play(SoundEntry.Stopper, PositionalSounds.MarblePositionToSoundPanPosition(stopperMarble));
            Board[stopperMarble.BoardPosition.X, stopperMarble.BoardPosition.Y] = null;
            remainingStopTime = stopperTime;
            AnimationState = Animation.None;
        }

        private void ExplodeColorBomb(Marble colorBombMarble, GameTime gameTime)
        {
            // The colour bomb builds one group from every grid marble of its colour and hands it
            // to BreakMarbles, which scores it, breaks it, removes it after the animation and sets
            // the state to Breaking.
            this.matchedMarbles.Clear();

            List<Marble> marbles = new List<Marble>();
            matchedMarbles.Add(marbles);

            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if ((Board[x, y] != null) && (Board[x, y].Color == colorBombMarble.Color))
                    {
                        if (Board[x, y].Link != MarbleLink.NoLink)
                        {
                            Marble linkedMarble = this.Board.GetLinkedMarble(Board[x, y]);
                            if (linkedMarble != null)
                                linkedMarble.Link = MarbleLink.NoLink;
                        }

                        marbles.Add(Board[x, y]);
                    }
                }
            }

            Sound.Play(SoundEntry.ColorBomb, PositionalSounds.MarblePositionToSoundPanPosition(colorBombMarble));
            this.BreakMarbles(gameTime);
        }

        private void LightningBolt(Marble lightningMarble, GameTime gameTime)
        {
            List<Marble> marbles = new List<Marble>();
            // Clears the whole column the lightning marble sits in, from the top row to the
            // bottom, the lightning marble included.
            int x = lightningMarble.BoardPosition.X;

            for (int y = 0; y < Height; y++)
            {
                if (Board[x, y] != null)
                {
                    if (Board[x, y].Link != MarbleLink.NoLink)
                    {
                        Marble linkedMarble = this.Board.GetLinkedMarble(Board[x, y]);
                        if (linkedMarble != null)
                            linkedMarble.Link = MarbleLink.NoLink;
                    }

                    marbles.Add(Board[x, y]);

                    if (Board[x, y].Type == MarbleType.Blocker)
                        Selnozo.Program.Game.ScreenManager.AddAwardProgress("Another brick off the wall", 1);

                    Board[x, y] = null;

                    this.OnMarbleRemoved();
                }
            }

            scoreManager.AddBreakingScore(marbles);
            boardAnimations.StartLightningAnimation(gameTime, LogicalToBoard(lightningMarble.BoardPosition.X, 0));

            Sound.Play(SoundEntry.LightningBolt, PositionalSounds.MarblePositionToSoundPanPosition(lightningMarble));
            AnimationState = Animation.Lightning;
        }

        private void ExplodeTectonicCharge(Marble bombMarble, GameTime gameTime)
        {
            List<Marble> marbles = new List<Marble>();
            // Clears the entire row of the tectonic marble, the marble itself included.
            int y = bombMarble.BoardPosition.Y;

            for (int x = 0; x < Width; x++)
            {
                if (Board[x, y] != null)
                {
                    if (Board[x, y].Link != MarbleLink.NoLink)
                    {
                        Marble linkedMarble = this.Board.GetLinkedMarble(Board[x, y]);
                        if (linkedMarble != null)
                            linkedMarble.Link = MarbleLink.NoLink;
                    }

                    marbles.Add(Board[x, y]);

                    if (Board[x, y].Type == MarbleType.Blocker)
                        Selnozo.Program.Game.ScreenManager.AddAwardProgress("Another brick off the wall", 1);

                    Board[x, y] = null;

                    this.OnMarbleRemoved();
                }
            }

            scoreManager.AddBreakingScore(marbles);
            boardAnimations.StartTectonicChargeAnimation(gameTime, LogicalToBoard(0, bombMarble.BoardPosition.Y));

            Sound.Play(SoundEntry.TectonicCharge, PositionalSounds.MarblePositionToSoundPanPosition(bombMarble));
            AnimationState = Animation.Tectonic;
        }

        private void ActivateDrill(Marble drillMarble, GameTime gameTime)
        {
            List<Marble> marbles = new List<Marble>();

            // Collects the drill's own cell and up to drillBreakingForce cells below it, stopping
            // at the bottom row. Example: a drill at row 12 reaches rows 12 to 15, one at row 5
            // reaches rows 5 to 10. The marbles stay in the grid and are passed, along with this
            // instance, to the drill animation.
            for (int y = drillMarble.BoardPosition.Y; y < Height && y <= (drillMarble.BoardPosition.Y + drillBreakingForce); y++)
            {
                if (Board[drillMarble.BoardPosition.X, y] != null)
                {
                    marbles.Add(Board[drillMarble.BoardPosition.X, y]);

                    if (Board[drillMarble.BoardPosition.X, y].Type == MarbleType.Blocker)
                        Selnozo.Program.Game.ScreenManager.AddAwardProgress("Another brick off the wall", 1);
                }

            }

            this.ScoreManager.AddBreakingScore(marbles);
            boardAnimations.StartDrillAnimation(gameTime, this, marbles);

            Sound.Play(SoundEntry.Drill, PositionalSounds.MarblePositionToSoundPanPosition(drillMarble));
            AnimationState = Animation.Drill;
        }

        private void ActivateBlockerBreaker(Marble blockerBreakerMarble, GameTime gameTime)
        {
            List<Marble> marbles = new List<Marble>();

            // Every blocker on the board is removed, wherever it is, and the award counter then
            // advances once by the total count.
            foreach (Marble marble in Board)
            {
                if ((marble != null) && (marble.Type == MarbleType.Blocker))
                { 
                    if (marble.Link != MarbleLink.NoLink)
                    {
                        Marble linkedMarble = this.Board.GetLinkedMarble(marble);
                        if (linkedMarble != null)
                            linkedMarble.Link = MarbleLink.NoLink;
                    }

                    marbles.Add(marble);
                    Board[marble.BoardPosition.X, marble.BoardPosition.Y] = null;
                    this.OnMarbleRemoved();
                }
            }

            // The breaker's own cell is emptied separately, because it is not a blocker.
            Board[blockerBreakerMarble.BoardPosition.X, blockerBreakerMarble.BoardPosition.Y] = null;
            this.ScoreManager.AddBreakingScore(marbles);
            Selnozo.Program.Game.ScreenManager.AddAwardProgress("Another brick off the wall", marbles.Count);
            boardAnimations.StartBlockerBreakingAnimation(gameTime, marbles);

            Sound.Play(SoundEntry.BlockerBreaker, PositionalSounds.MarblePositionToSoundPanPosition(blockerBreakerMarble));
            AnimationState = Animation.BlockerBreaker;
        }
        #endregion

        #region filling won method

        protected virtual void FillBoard()
        {
            for (int x = 0; x < Width; x++)
            {
                // Fill height is drawn per column, between MinRowsToFill and MaxRowsToFill
                // inclusive. Example: min 4 and max 7 give Rand.Next(4) in 0 to 3, so 4 to 7 rows
                // and a startpoint from 12 down to 9.
                BoardFillParameters fillParams = levelManager.GetBoardFillParameters();
                int startpoint = Height - (fillParams.MinRowsToFill + SelnozoGame.Rand.Next(fillParams.MaxRowsToFill - fillParams.MinRowsToFill + 1));
                for (int y = 0; y < Height; y++)
                {
                    Board[x, y] = null;
                    if (y >= startpoint)
                    {
                        Board[x, y] = levelManager.GenerateBoardMarble();
                        Board[x, y].Position = GamePlayLogic.LogicalToBoard(x, y);
                    }
                }
            }

            // The second pass links random neighbours. With GetLinkPercent percent chance (Next(0,
            // 100) yields 0 to 99) it prefers the right neighbour, then the one below, then the
            // left; only unlinked neighbours are chosen, so no marble gets two links.
            for (int x = 0; x < Width; x++)
            {
                for (int y = 0; y < Height; y++)
                {
                    if ((Board[x, y] != null) && (Board[x, y].Link == MarbleLink.NoLink))
                    {
                        if (SelnozoGame.Rand.Next(0, 100) < this.levelManager.GetLinkPercent())
                        {
                            if (x + 1 < Width && Board[x + 1, y] != null && Board[x + 1, y].Link == MarbleLink.NoLink)
                            {
                                Board[x, y].Link = MarbleLink.RightLink;
                                Board[x + 1, y].Link = MarbleLink.LeftLink;
                            }
                            else if (y + 1 < Height && Board[x, y + 1] != null && Board[x, y + 1].Link == MarbleLink.NoLink)
                            {
                                Board[x, y].Link = MarbleLink.BottomLink;
                                Board[x, y + 1].Link = MarbleLink.TopLink;
                            }
                            else if (x - 1 >= 0 && Board[x - 1, y] != null && Board[x - 1, y].Link == MarbleLink.NoLink)
                            {
                                Board[x, y].Link = MarbleLink.LeftLink;
                                Board[x - 1, y].Link = MarbleLink.RightLink;
                            }
                        }
                    }
                }
            }
        }

        protected void GenerateNextRow()
        {
            // fill marbles first
            for (int x = 0; x < Width; x++)
            {
                NextRow[x] = levelManager.GenerateBoardMarble();
                // The preview row sits at logical row Height, one below the board, until
                // AddNextRow shifts it in.
                NextRow[x].BoardPosition = new Point(x, Height);
                NextRow[x].Position = GamePlayLogic.LogicalToBoard(x, Height);
            }

            // create links after all
            for (int x = 0; x < Width - 1; x++)
            {
                // Links are made left to right, and after a link x skips the partner so no marble
                // is linked twice. Example: linking columns 2 and 3 resumes the test at column 4.
                if ((SelnozoGame.Rand.Next(0, 100) < this.levelManager.GetLinkPercent()) && 
                    (NextRow[x + 1] != null) && 
                    (NextRow[x + 1].Link == MarbleLink.NoLink))
                {
                    NextRow[x].Link = MarbleLink.RightLink;
                    NextRow[x + 1].Link = MarbleLink.LeftLink;
                    x++;
                }
            }
        }

        protected virtual void ResetData()
        {
            // Called by NewGame after the game-over flag is cleared and before the board is
            // cleared and refilled.
            Board.totalSelected = 0;
            compactedMarblesCount = 0;
            boardShift = 0;
            currentCombo = 0;
        }

        #endregion


        #endregion
    }
}
