#region USings

using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Model.Engine;
using Selnozo.Source.View;

#endregion

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Stores a blocker break animationentry, which is made by the location the blocker broke,
    /// and the color to use int the breaking animation
    /// </summary>
    public class BlockerBreakingAnimationEntry
    {        
        /// <summary>
        /// Position and colour are copied from the marble when the animation is built, so later
        /// changes to the marble do not affect it.
        /// </summary>
        public Vector2 Position;
        public MarbleColor Color;

        public BlockerBreakingAnimationEntry(Vector2 position, MarbleColor color)
        {
            Position = position;
            Color = color;
        }
    }

    /// <summary>
    /// Main class describing the blocker breaking animation.
    /// Instanciated by the AnimationManager when a blocker breaks at the end
    /// of the level
    /// </summary>
    public class BlockerBreakingAnimation : BoardAnimation, IEnumerable<BlockerBreakingAnimationEntry>
    {
        // Amount of time the animation takes till it's complete, in milliseconds
        public const double BreakTime = 500;
        
        /// <summary>
        /// Milliseconds since Start, as a float.
        /// </summary>
        public float ElapsedTime { get { return (float)elapsedAnimationTime; } }

        private double elapsedAnimationTime = 0;
        
        // entry list
        private List<BlockerBreakingAnimationEntry> animationEntries = new List<BlockerBreakingAnimationEntry>();
        /// <summary>
        /// Shared by every breaking animation. It is created in LoadContent and advanced only by
        /// UpdateStatic.
        /// </summary>
        public static ParticleAnimation ParticleAnimation;
        /// <summary>
        /// Instanciated the breaking animation.
        /// </summary>
        /// <param name="marblesToBreak"></param>
        public BlockerBreakingAnimation(List<Marble> marblesToBreak)
            : base()
        {
            // Null slots in the list are skipped. An empty list gives an animation that triggers
            // nothing but still runs for BreakTime.
            foreach(Marble m in marblesToBreak)
            {
                if (m != null)
                {
                    // instanciates the blocker animation entry to store info about the breaking
                    // and adds it to the animation entries
                    animationEntries.Add(new BlockerBreakingAnimationEntry(m.Position, m.Color));
                }
            }

        }

        public static void LoadContent()
        {
            ParticleAnimation = new ParticleAnimation();
            // The names given here are what Start matches to decide which emitters take the marble
            // colour.
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("RandomColoredExplosion", "ParticleSystems/blocker_breaker_1", BlendState.Additive));
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("MarbleColoredExplosion", "ParticleSystems/blocker_breaker_2", BlendState.AlphaBlend));
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("ExplosionDebris", "ParticleSystems/blocker_breaker_3", BlendState.Additive));
            
        }

        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);

            // Reset so a restarted animation runs the full BreakTime again.
            elapsedAnimationTime = 0;
            foreach (BlockerBreakingAnimationEntry entry in animationEntries)
            {
                foreach (ParticleTriggerModel emitter in ParticleAnimation.ParticleEmmiters)
                {
                    
                    // Particles are released 20 pixels right of and below the stored marble
                    // position.
                    Vector2 pos = new Vector2(entry.Position.X + 20, entry.Position.Y + 20);
                    
                    emitter.Emitter.Trigger(pos);
                    
                    //change the colour of the MarbleColoredExplosion  
                    if (emitter.Name == "MarbleColoredExplosion" || emitter.Name == "ExplosionDebris")
                    {
                        Color temp = Marble.MarbleColorToColor(entry.Color);
                        // Colour bytes are scaled to the 0–1 range. For example, (255, 128, 0)
                        // becomes (1, 0.502, 0).
                        emitter.Emitter.ReleaseColour = new Vector3((float)temp.R / 255,(float) temp.G / 255, (float)temp.B / 255);
                    }
                }
            }   
        }

        /// <summary>
        /// Updates the blocker breaking logic and stops the animation
        /// once the break time has elapsed.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // update elapsed time
            elapsedAnimationTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            // Only the animation is stopped. Particles already released keep moving through
            // UpdateStatic.
            if (elapsedAnimationTime >= BreakTime)
            {
                // animation is done, stop it
                Stop(gameTime);
            }
        
        }
        
        /// <summary>
        /// Must be called every frame by the owner, because particles outlive the animation that
        /// released them.
        /// </summary>
        public static void UpdateStatic(GameTime gameTime)
        {
            ParticleAnimation.Update(gameTime);
        }

        #region IEnumerable<BlockerBreakingAnimationEntry> Members

        /// <summary>
        /// Yields the entries in the order the marbles were given.
        /// </summary>
        public IEnumerator<BlockerBreakingAnimationEntry> GetEnumerator()
        {
            foreach (BlockerBreakingAnimationEntry entry in animationEntries)
            {
                yield return entry;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (BlockerBreakingAnimationEntry entry in animationEntries)
            {
                yield return entry;
            }
        }

        #endregion
    }
}
