/*
 * Tears down a whole board as an animation. The constructor wraps every non-null marble from the
 * board, the next row and the falling marbles in an item, and Start then releases the items row by
 * row. Every 200 ms the next row index is reached, and each idle item whose Y is not greater than
 * that row is started with a randomised duration. The marble is removed from the game state at
 * that moment, so only the item still holds it for drawing. Update advances every item and calls
 * Stop once all of them report Finished.
 */
namespace Selnozo.Source.Model.Animations;

using System.Collections.Generic;
using Selnozo.Source.Model.Engine;
using Microsoft.Xna.Framework;

/// <summary>
/// Per-marble timer: Idle until Start, Started while ElapsedTime grows by frame time, and Finished
/// once ElapsedTime reaches TotalTime.
/// </summary>
public class BoardDestroyAnimationItem(Marble marble)
{
    public const double ItemAnimationTime = 280;
    public const double ItemAnimationTimeDelta = 150;
    public const double ItemAnimationFrames = 17;

    public BoardDestroyAnimationItemState State = BoardDestroyAnimationItemState.Idle;
    public readonly Marble SourceMarble = marble;
    public double ElapsedTime;
    public double TotalTime;

    /// <summary>
    /// Maps elapsed time onto frames 0 to 16; e.g. 140 ms of a 280 ms run gives 16 * 140 / 280 =
    /// frame 8.
    /// </summary>
    public int Frame => (int)((ItemAnimationFrames - 1) * this.ElapsedTime / this.TotalTime);
        
    public void Start(double totalTime)
    {
        this.TotalTime = totalTime;
        this.ElapsedTime = 0;
        this.State = BoardDestroyAnimationItemState.Started;
    }

    public void Update(GameTime gameTime)
    {
        if (this.State == BoardDestroyAnimationItemState.Started)
        {
            this.ElapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (this.ElapsedTime >= this.TotalTime)
            {
                this.State = BoardDestroyAnimationItemState.Finished;
            }
        }
    }
}

public class BoardDestroyAnimation : BoardAnimation
{
    private const double NextRowStartInterval = 200.0;

    private readonly GamePlayLogic gameplay;
    private readonly int rowsToClear;
    private int lastStartedRow;
    /// <summary>
    /// Reset to zero by every StartRowAnimation call, so it measures the time since the latest row
    /// release.
    /// </summary>
    private double elapsedTimeSinceLastRowStarted;

    public List<BoardDestroyAnimationItem> Items => this.items;

    private List<BoardDestroyAnimationItem> items = new List<BoardDestroyAnimationItem>();

    public BoardDestroyAnimation(GamePlayLogic gameplayLogic, int height)
    {
        this.gameplay = gameplayLogic;
        this.rowsToClear = height;

        foreach (Marble marble in gameplay.Board)
        {
            if (marble != null)
            {
                items.Add(new BoardDestroyAnimationItem(marble));
            }
        }

        foreach (Marble marble in gameplay.NextRow)
        {
            if (marble != null)
            {
                items.Add(new BoardDestroyAnimationItem(marble));
            }
        }

        foreach (Marble marble in gameplay.FallingMarbles)
        {
            if (marble != null)
            {
                items.Add(new BoardDestroyAnimationItem(marble));
            }
        }
    }

    public override void Start(GameTime gameTime)
    {
        base.Start(gameTime);

        this.lastStartedRow = 0;
        this.StartRowAnimation(gameTime, 0);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        if (this.Started)
        {
            this.elapsedTimeSinceLastRowStarted += gameTime.ElapsedGameTime.TotalMilliseconds;

            // lastStartedRow keeps counting past rowsToClear, but only row indices below
            // rowsToClear start items.
            if (this.elapsedTimeSinceLastRowStarted >= NextRowStartInterval)
            {
                this.lastStartedRow++;

                if (this.lastStartedRow < this.rowsToClear)
                {
                    this.StartRowAnimation(gameTime, this.lastStartedRow);   
                }
            }

            var allItemsFinished = true;
            foreach (var item in Items)
            {
                item.Update(gameTime);

                if (item.State != BoardDestroyAnimationItemState.Finished)
                {
                    allItemsFinished = false;
                }
            }

            if (allItemsFinished)
            {
                this.Stop(gameTime);
            }
        }
    }

    private void StartRowAnimation(GameTime gameTime, int row)
    {
        foreach (var item in Items)
        {
            // The "less than or equal" test means row 0 also picks up marbles with negative Y, and
            // the Idle check keeps items from earlier rows from restarting.
            if (item.State == BoardDestroyAnimationItemState.Idle && item.SourceMarble.BoardPosition.Y <= row)
            {
                // Duration is 280 ms plus Rand.Next(150), so items released in the same row finish
                // at staggered times.
                item.Start(BoardDestroyAnimationItem.ItemAnimationTime + SelnozoGame.Rand.Next((int)BoardDestroyAnimationItem.ItemAnimationTimeDelta));

                // A Y of 16 is where this code keeps next-row marbles, so they are cleared from
                // NextRow by X. A negative Y marks a falling marble and clears the whole
                // FallingMarbles array at once.
                if (item.SourceMarble.BoardPosition.Y == 16)
                {
                    this.gameplay.NextRow[item.SourceMarble.BoardPosition.X] = null;
                }
                else if (item.SourceMarble.BoardPosition.Y >= 0)
                {
                    this.gameplay.Board[item.SourceMarble.BoardPosition.X, item.SourceMarble.BoardPosition.Y] = null;
                }
                else
                {
                    for (var i = 0; i < gameplay.FallingMarbles.Length; i++)
                    {
                        this.gameplay.FallingMarbles[i] = null;   
                    }
                }
            }
        }

        this.elapsedTimeSinceLastRowStarted = 0;
    }
}
