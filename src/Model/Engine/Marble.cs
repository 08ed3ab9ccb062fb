/*
 * Models one 40 by 40 board piece: its type, color, position and per-frame motion. Fall and
 * Compact set a target Y from the current position plus a distance and switch the animation state.
 * Update then advances speed and position by elapsed milliseconds each frame and returns to None
 * on reaching the target. Break switches to a shrinking, spinning state. Separately from movement,
 * Update loops a sprite frame for the special types at a per-type interval. UpdateStatic
 * recomputes one pulse value shared by all marbles, and MarbleColorToColor maps a color value to a
 * fixed RGB table.
 */
using System;

using Microsoft.Xna.Framework;

using Selnozo.Source.Utils;

namespace Selnozo.Source.Model.Engine
{
    public class Marble
    {
        public const int Width = 40;
        public const int Height = 40;

        // Animation state constants
        private const uint JokerAnimationFrames = 4;
        /// <summary>
        /// The frame index is taken modulo these counts, so a count of 1 keeps the frame at 0.
        /// </summary>
        private const uint BombAnimationFrames = 4;
        private const uint StopperAnimationFrames = 1;
        private const uint DrillAnimationFrames = 4;
        private const uint ColorBombAnimationFrames = 8;
        private const uint ColorizerAnimationFrames = 8;
        private const uint BlockerBreakerAnimationFrames = 8;
        private const uint LightningAnimationFrames = 8;
        private const uint TectonicChargeAnimationFrames = 8;

        // The time it takes for each frame
        private const double JokerAnimationFrameInterval = 60;
        /// <summary>
        /// Milliseconds of accumulated game time before the sprite frame advances.
        /// </summary>
        private const double BombAnimationFrameInterval = 60;
        private const double StopperAnimationFrameInterval = 60;
        private const double DrillAnimationFrameInterval = 60;
        private const double ColorBombAnimationFrameInterval = 40;
        private const double ColorizerAnimationFrameInterval = 60;
        private const double BlockerBreakerAnimationFrameInterval = 60;
        private const double LightningAnimationFrameInterval = 60;
        private const double TectonicAnimationFrameInterval = 60;

        // The rotation speed of an animating marble
        private const float BreakingMarbleRotationSpeed = 0.011f;
        private const float JokerRotationSpeed = 0;
        private const float BombRotationSpeed = 0;
        /// <summary>
        /// Radians added per elapsed millisecond, multiplied by rotationDirection; a zero speed
        /// leaves rotation unchanged for that type.
        /// </summary>
        private const float StopperRotationSpeed = 0.002f;
        private const float DrillRotationSpeed = 0;
        private const float ColorBombRotationSpeed = 0;
        private const float LightningRotationSpeed = 0;
        private const float ColorizerRotationSpeed = 0;
        private const float BlockerBreakerRotationSpeed = 0;
        private const float TectonicChargeRotationSpeed = 0;

        private Animation animation;
        public MarbleType Type;
        public MarbleLink Link = MarbleLink.NoLink;
        public Point BoardPosition;
        public bool Selected;

        /// <summary>
        /// Static, so every marble reads the same value, which UpdateStatic sets once from total
        /// game time.
        /// </summary>
        private static float pulseFactor = 0;

        private Vector2 position2D;
        private float rotation;
        private float rotationDirection = 1;
        private float scale = 1;
        public MarbleColor Color;

        /// <summary>
        /// Shared by all special types; Update advances it only when the accumulated time reaches
        /// the type's interval.
        /// </summary>
        private uint animationFrame = 0;
        private double elapsedAnimationFrameTime = 0;

        // Marble animation control
        public float fallSpeed;
        public float fallAcceleration;
        public float fallEndY;

        public float compactSpeed;
        public float compactAcceleration;
        public float compactEndY;
        public int compactRows;

        public Marble()
        {
            Type = MarbleType.Regular;
            // Next(10) yields 0 to 9, matching the ten entries of marbleColors, so
            // MarbleColorToColor can index the table directly.
            Color = (MarbleColor)SelnozoGame.Rand.Next(10);

            // Picks a random spin direction; Break later overrides it.
            if ((SelnozoGame.Rand.Next(2) == 0))
            {
                rotationDirection = 1;
            }
            else
            {
                rotationDirection = -1;
            }
        }

        public Animation Animation
        {
            get
            {
                return animation;
            }
            set
            {
                animation = value;
            }
        }

        /// <summary>
        /// Exposes the unsigned frame as an int for drawing and lets callers set it directly.
        /// </summary>
        public int AnimationFrame
        {
            get
            {
                return (int)animationFrame;
            }
            set
            {
                animationFrame = (uint)value;
            }
        }
        
        public Vector2 Position
        {
            get { return position2D; }
            set { position2D = value; }
        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public float Scale
        {

            get { return scale; }
            set { scale = value; }
        }

        public void Update(GameTime time)
        {
            // Update marble on bord depending on its animation state
            if (time != null)
            {
                switch (animation)
                {
                    // Speed first gains acceleration times elapsed milliseconds, then position
                    // moves by the new speed times elapsed milliseconds. For example, speed 0.5,
                    // acceleration 0.001 and a 16 ms frame give speed 0.516 and a move of 8.256.
                    case Source.Model.Engine.Animation.Falling:

                        // The increase in absolute velocity due to acceleration is
                        // a * t where t is elapsed game time in seconds
                        fallSpeed += fallAcceleration * (float)time.ElapsedGameTime.TotalMilliseconds;

                        // The position of the falling marble is v * t where t is elapsed
                        // game time in seconds
                        position2D.Y += fallSpeed * (float)time.ElapsedGameTime.TotalMilliseconds;

                        // Prevent falling over the end position
                        if (position2D.Y >= fallEndY)
                        {
                            // A single frame can carry the marble past the target, so it is
                            // snapped back to the end Y.
                            position2D.Y = fallEndY;
                            // Setting None ends the fall, so later frames skip this branch until
                            // Fall or Compact is called again.
                            animation = Source.Model.Engine.Animation.None;

                            // Reset the rotation
                            rotation = 0.0f;
                        }

                        break;

                    // Unlike falling, the end check comes before the move, so the switch to None
                    // happens on the frame after the marble arrives.
                    case Source.Model.Engine.Animation.Compacting:

                        // Prevent moving over the end position
                        if (position2D.Y >= compactEndY)
                        {
                            position2D.Y = compactEndY;
                            animation = Source.Model.Engine.Animation.None;
                        }
                        else 
                        {
                            // Speed grows by acceleration times elapsed milliseconds before the
                            // new speed moves the marble.
                            compactSpeed += compactAcceleration * (float)time.ElapsedGameTime.TotalMilliseconds;
                            // The move stops at the end position, so an overshoot is never drawn.
                            position2D.Y = Math.Min(position2D.Y + compactSpeed * (float)time.ElapsedGameTime.TotalMilliseconds, compactEndY);
                        }

                        break;

                    // Scale falls by 0.004 per millisecond, so a marble at scale 1 reaches 0 after
                    // 250 ms. The state stays Breaking and the spin continues after the scale
                    // reaches 0.
                    case Source.Model.Engine.Animation.Breaking:

                        // Scale the color to 0
                        scale -= 0.004f * (float)time.ElapsedGameTime.TotalMilliseconds;
                        if (scale < 0)
                        {
                            scale = 0;
                        }

                        // Spin the Star
                        rotation += rotationDirection *
                            BreakingMarbleRotationSpeed * (float)time.ElapsedGameTime.TotalMilliseconds;
                        
                        break;
                }

                // Time accumulates for every marble, but only the special-type cases below reset
                // it.
                elapsedAnimationFrameTime += time.ElapsedGameTime.TotalMilliseconds;

                // Setting the counter back to zero drops the leftover time. With 16 ms frames, a
                // 60 ms interval advances after 64 ms rather than 60. A regular marble matches no
                // case, so its frame never changes here.
                switch (Type)
                {
                    case MarbleType.Joker:

                        // Update special marble state
                        rotation += rotationDirection * JokerRotationSpeed * 
                            (float)time.ElapsedGameTime.TotalMilliseconds;

                        // Check for frame update
                        if (elapsedAnimationFrameTime >= JokerAnimationFrameInterval)
                        {
                            // With four frames, frame 3 wraps to 0 and the sprite loops.
                            animationFrame = (animationFrame + 1) % JokerAnimationFrames;
                            elapsedAnimationFrameTime = 0.0;
                        }

                        break;

                    case MarbleType.Bomb:

                        rotation += rotationDirection * BombRotationSpeed *
                            (float)time.ElapsedGameTime.TotalMilliseconds;

                        if (elapsedAnimationFrameTime >= BombAnimationFrameInterval)
                        {
                            animationFrame = (animationFrame + 1) % BombAnimationFrames;
                            elapsedAnimationFrameTime = 0.0;
                        }

                        break;

                    case MarbleType.Stopper:

                        rotation += rotationDirection * StopperRotationSpeed *
                            (float)time.ElapsedGameTime.TotalMilliseconds;
                        
                        if (elapsedAnimationFrameTime >= StopperAnimationFrameInterval)
                        {
                            // With a single frame the modulo always gives 0, so only the rotation
                            // animates this type.
                            animationFrame = (animationFrame + 1) % StopperAnimationFrames;
                            elapsedAnimationFrameTime = 0.0;
                        }

                        break;

                    case MarbleType.Drill:

                        rotation += rotationDirection * DrillRotationSpeed *
                            (float)time.ElapsedGameTime.TotalMilliseconds;
                        
                        if (elapsedAnimationFrameTime >= DrillAnimationFrameInterval)
                        {
                            animationFrame = (animationFrame + 1) % DrillAnimationFrames;
                            elapsedAnimationFrameTime = 0.0;
                        }

                        break;

                    case MarbleType.ColorBomb:

                        rotation += rotationDirection * ColorBombRotationSpeed *
                            (float)time.ElapsedGameTime.TotalMilliseconds;

                        if (elapsedAnimationFrameTime >= ColorBombAnimationFrameInterval)
                        {
                            // The 40 ms interval over eight frames makes one loop take at least
                            // 320 ms.
                            animationFrame = (animationFrame + 1) % ColorBombAnimationFrames;
                            elapsedAnimationFrameTime = 0.0;
                        }

                        break;

                    case MarbleType.Lightning:

                        rotation += rotationDirection * LightningRotationSpeed *
                            (float)time.ElapsedGameTime.TotalMilliseconds;

                        if (elapsedAnimationFrameTime >= LightningAnimationFrameInterval)
                        {
                            animationFrame = (animationFrame + 1) % LightningAnimationFrames;
                            elapsedAnimationFrameTime = 0.0;
                        }

                        break;

                    case MarbleType.Colorizer:

                        rotation += rotationDirection * ColorizerRotationSpeed *
                            (float)time.ElapsedGameTime.TotalMilliseconds;

                        if (elapsedAnimationFrameTime >= ColorizerAnimationFrameInterval)
                        {
                            animationFrame = (animationFrame + 1) % ColorizerAnimationFrames;
                            elapsedAnimationFrameTime = 0.0;
                        }

                        break;

                    case MarbleType.BlockerBreaker:

                        rotation += rotationDirection * BlockerBreakerRotationSpeed *
                            (float)time.ElapsedGameTime.TotalMilliseconds;

                        if (elapsedAnimationFrameTime >= BlockerBreakerAnimationFrameInterval)
                        {
                            animationFrame = (animationFrame + 1) % BlockerBreakerAnimationFrames;
                            elapsedAnimationFrameTime = 0.0;
                        }

                        break;

                    case MarbleType.TectonicCharge:

                        rotation += rotationDirection * TectonicChargeRotationSpeed *
                            (float)time.ElapsedGameTime.TotalMilliseconds;

                        if (elapsedAnimationFrameTime >= TectonicAnimationFrameInterval)
                        {
                            animationFrame = (animationFrame + 1) % TectonicChargeAnimationFrames;
                            elapsedAnimationFrameTime = 0.0;
                        }

                        break;
                }
            }
        }
        /// <summary>
        /// Sin of total seconds times 6 swings between -1 and 1 about once every 1.05 seconds; a
        /// null time leaves the previous value.
        /// </summary>
        public static void UpdateStatic(GameTime time)
        {
            if (time != null)
            {
                // Update pulse factor
                pulseFactor = (float)Math.Sin(time.TotalGameTime.TotalSeconds * 6);
            }
        }

        /// <summary>
        /// Sets the animation of this marble to a breaking animation
        /// </summary>
        public void Break(bool rotateForward)
        {
            // Scale is not reset here, so the shrink starts from whatever scale the marble has.
            animation = Source.Model.Engine.Animation.Breaking;
            
            if (rotateForward)
            {
                rotationDirection = 1.0f;
            }
            else
            {
                rotationDirection = -1.0f;
            }
        }

        public void Fall(float distance, float speed, float acceleration)
        {
            // The target is relative to the current Y, so Position must be set before the call; Y
            // 100 with distance 80 ends at 180.
            fallEndY = Position.Y + distance;
            fallSpeed = speed;
            fallAcceleration = acceleration;
            animation = Source.Model.Engine.Animation.Falling;
        }

        public void Compact(float distance, float speed, float acceleration)
        {
            // As with Fall, the target comes from the current Y plus the distance, so Position
            // must already be correct.
            compactEndY = Position.Y + distance;
            compactSpeed = speed;
            compactAcceleration = acceleration;
            animation = Source.Model.Engine.Animation.Compacting;
        }

        public static Color MarbleColorToColor(MarbleColor marbleColor)
        {
            // The enum's numeric value indexes the table, which holds entries 0 through 9.
            return marbleColors[(int)marbleColor];
        }

        private static Color[] marbleColors = new Color[10] {
            new Color(217, 24, 24), // Red
            new Color(35, 102, 80), // Green
            new Color(82, 85, 201), // Blue
            new Color(214, 209, 24), //Yellow
            new Color(208, 131, 58), //Orange
            new Color(234, 115, 209), //Pink
            new Color(146, 108, 158), //Purple
            new Color(51, 178, 103), //Emerald
            new Color(177, 166, 231), //Lavender
            new Color(150, 22, 22) };
    }
}
