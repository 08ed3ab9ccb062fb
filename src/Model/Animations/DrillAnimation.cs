/*
 * Breaks a given list of marbles one after another with particle bursts. The constructor captures
 * the position, board cell and colour of each non-null marble. Start drills the first entry at
 * once, and Update drills at most one more per frame once 80 ms have passed since the previous
 * drill. Drilling unlinks any partner, clears the board cell and fires every emitter of the shared
 * static ParticleAnimation, which LoadContent must create before any drill and which UpdateStatic
 * advances. The whole animation stops 900 ms after Start.
 */
namespace Selnozo.Source.Model.Animations;

using System.Collections;
using System.Collections.Generic;
using Selnozo.Source.Model.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

public class DrillAnimation : BoardAnimation, IEnumerable<DrillAnimationEntry>
{
    /// <summary>
    /// At one drill per 80 ms, entry k starts no earlier than 80 * k ms after Start. Stop is called
    /// at this total regardless of how many entries have started.
    /// </summary>
    private const double DrillTime = 900.0;
    private const double MarbleDrillStartTime = 80;

    private double elapsedAnimationTime;
    private double elapsedLastDrillTime;
    private int nextMarbleToStart;
    private readonly GamePlayLogic gameplayLogic;
    private readonly List<DrillAnimationEntry> animationEntries = [];

    /// <summary>
    /// Shared by all instances; its emitters are re-coloured on each drill.
    /// </summary>
    public static ParticleAnimation ParticleAnimation;

    public DrillAnimation(GamePlayLogic logic, List<Marble> marblesToBreak)
    {
        this.gameplayLogic = logic;

        foreach (Marble marble in marblesToBreak)
        {
            if (marble != null)
            {
                animationEntries.Add(new DrillAnimationEntry(marble.Position, marble.BoardPosition, marble.Color));
            }
        }
    }

    public static void LoadContent()
    {
        ParticleAnimation = new ParticleAnimation();
        ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Left", "ParticleSystems/drill_1", BlendState.Additive));
        ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Right", "ParticleSystems/drill_3", BlendState.Additive));
    }

    public override void Start(GameTime gameTime)
    {
        base.Start(gameTime);

        this.elapsedAnimationTime = 0;
        this.elapsedLastDrillTime = 0;
        this.nextMarbleToStart = 0;
        this.DrillMarble(this.nextMarbleToStart++);
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);

        if (this.nextMarbleToStart < this.animationEntries.Count)
        {
            this.elapsedLastDrillTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            if (this.elapsedLastDrillTime >= MarbleDrillStartTime)
            {
                this.DrillMarble(this.nextMarbleToStart++);
            }
        }

        this.elapsedAnimationTime += gameTime.ElapsedGameTime.TotalMilliseconds;
        if (this.elapsedAnimationTime >= DrillTime)
        {
            this.Stop(gameTime);
        }
    }

    public static void UpdateStatic(GameTime gameTime)
    {
        ParticleAnimation.Update(gameTime);
    }

    public IEnumerator<DrillAnimationEntry> GetEnumerator()
    {
        foreach (DrillAnimationEntry entry in this.animationEntries)
        {
            yield return entry;
        }
    }

    private void DrillMarble(int marbleIndex)
    {
        if (marbleIndex >= this.animationEntries.Count)
        {
            return;
        }

        DrillAnimationEntry entry = this.animationEntries[marbleIndex];

        // Reads the marble still on the board, so the cell must be filled when its turn comes. A
        // linked partner is unlinked first, so it does not keep a link to the marble being
        // removed.
        if (this.gameplayLogic.Board[entry.BoardPosition.X, entry.BoardPosition.Y].Link != MarbleLink.NoLink)
        {
            var linkedMarble = this.gameplayLogic.Board.GetLinkedMarble(this.gameplayLogic.Board[entry.BoardPosition.X, entry.BoardPosition.Y]);
            if (linkedMarble != null)
            {
                linkedMarble.Link = MarbleLink.NoLink;
            }
        }

        this.gameplayLogic.Board[entry.BoardPosition.X, entry.BoardPosition.Y] = null;
        this.gameplayLogic.OnMarbleRemoved();

        // The burst point is offset by 20 on each axis from the marble's stored position.
        var position = new Vector2(entry.Position.X + 20, entry.Position.Y + 20);
        foreach (var ps in ParticleAnimation.ParticleEmmiters)
        {
            var color = Marble.MarbleColorToColor(entry.Color);
            // Colour bytes are scaled to the 0..1 range; e.g. an R of 255 becomes 1.0.
            ps.Emitter.ReleaseColour = new Vector3(color.R/255f, color.G/255f, color.B/255f);
            ps.Emitter.Trigger(position);
        }

        entry.Started = true;
        // Restarts the 80 ms gap that Update measures before the next drill.
        this.elapsedLastDrillTime = 0;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        foreach (var drillAnimationEntry in this)
        {
            yield return drillAnimationEntry;
        }
    }
}
