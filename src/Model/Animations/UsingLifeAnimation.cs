/*
 * Flies a life marker from a start point to an end point along a bowed path, clearing each board
 * column it passes over. Start builds two XNA Curves, pathX and pathY, keyed by milliseconds since
 * Start. It places five keys along the straight line with a sideways offset, then sets their
 * tangents. Update evaluates the curves at the elapsed time and fires particles about every 30 ms.
 * The first time the position enters a column, Update empties rows 0 to 10 of that column, and it
 * stops when the distance-scaled duration is reached. LoadContent must run first to create the
 * shared particle set.
 */
using Selnozo.Source.Model.Engine;
using Selnozo.Source.View;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//! Namespace contains all types that are related to animation. 
namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Animation used in Campaign mode when a life is used.
    /// </summary>
    public class UsingLifeAnimation : BoardAnimation
    {
        /// <summary>
        /// Base duration in milliseconds; Start scales it by the flight distance relative to 430
        /// pixels.
        /// </summary>
        public const float AnimationTime = 1100;
        /// <summary>
        /// Minimum milliseconds between particle bursts; Update also adds this value to the Y of
        /// the trigger point.
        /// </summary>
        public const float ParticleTriggerInterval = 30;
        /// <summary>
        /// Rows 0 through RowsToClear - 1 are emptied in every column the life crosses.
        /// </summary>
        public const int RowsToClear = 11;

        GamePlayLogic gameplay;
        Vector2 startPosition;
        Vector2 endPosition;
        Vector2 position;
        /// <summary>
        /// One flag per board column, covering the 12 columns that Update accepts; Start resets all
        /// flags, so each run clears any column at most once.
        /// </summary>
        bool[] clearedColumns = new bool[12];
        /// <summary>
        /// elapsedTime is measured from startTime; elapsedTriggerTime adds up frame deltas and
        /// resets to zero after each burst.
        /// </summary>
        float elapsedTime;
        float elapsedTriggerTime;
        float totalAnimationTime;

        /// <summary>
        /// Key positions are milliseconds since Start and key values are X or Y coordinates; Start
        /// appends the keys and SetTangents shapes them.
        /// </summary>
        public Curve pathX = new Curve();
        public Curve pathY = new Curve();

        public static ParticleAnimation ParticleAnimation;

        public Vector2 Position { get { return position; } }

        public Vector2 EndPosition { get { return endPosition; } }

        public float ElapsedTime { get { return elapsedTime; } }

        public UsingLifeAnimation(GamePlayLogic gameplay, Vector2 startPos, Vector2 endPos)
        {
            this.gameplay = gameplay;
            this.startPosition = startPos;
            this.endPosition = endPos;
        }

        public static void LoadContent()
        {
            ParticleAnimation = new ParticleAnimation();
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("ColumnFlash", "ParticleSystems/using_life_1", BlendState.Additive));
            ParticleAnimation.ParticleEmmiters.Add(new ParticleTriggerModel("Circle", "ParticleSystems/using_life_2", BlendState.Additive));
        }

        public override void Start(GameTime gameTime)
        {
            base.Start(gameTime);
            for (int i = 0; i < clearedColumns.Length; i++)
                clearedColumns[i] = false;
            this.position = startPosition;

            elapsedTime = 0;
            elapsedTriggerTime = 0;

            // The direction is normalized and then rotated a quarter turn, (x, y) to (y, -x),
            // giving a unit vector across the flight line; for example, a flight from (0,0) to
            // (100,0) gives (0,-1).
            Vector2 relation = endPosition - startPosition;
            relation.Normalize();
            float temp = relation.X;
            relation.X = relation.Y;
            relation.Y = -temp;
            // The distance sets both duration and bow: 430 px lasts 1100*430/430+50 = 1150 ms with
            // a midpoint offset of 430*0.032 ≈ 13.8 px, while 215 px lasts 600 ms.
            float dist = Vector2.Distance(startPosition, endPosition);

            // Calculate totalAnimationTime so that it is adjusted to distance.
            totalAnimationTime = AnimationTime * dist / 430 + 50;

            // Calculate control points and set a path which the life is flying through.
            Vector2 secondPointOffset = relation * dist * 0.032f;
            // The quarter points use the smaller factor 0.02, so the path bulges most at the
            // midpoint.
            Vector2 thirdPointOffset = relation * dist * 0.02f;

            // Keys sit at 0, 25, 50, 75 and 100 percent of the duration; the first and last have
            // zero offset, so the path starts at startPosition and ends at endPosition.
            AddPathCurvePoint(0.0f, totalAnimationTime, Vector2.Zero);
            AddPathCurvePoint(0.25f, totalAnimationTime, thirdPointOffset);
            AddPathCurvePoint(0.5f, totalAnimationTime, secondPointOffset);
            AddPathCurvePoint(0.75f, totalAnimationTime, thirdPointOffset);
            AddPathCurvePoint(1.0f, totalAnimationTime, Vector2.Zero);

            // Tangents are set only after all five keys exist, because each tangent reads its
            // neighbouring keys.
            SetTangents();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            
            // Elapsed time comes from absolute total time, so the curve position does not drift
            // with frame timing; the trigger timer, by contrast, adds up frame deltas.
            elapsedTime = (float)(gameTime.TotalGameTime.TotalMilliseconds - startTime);
            elapsedTriggerTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            
            position.X = pathX.Evaluate(elapsedTime);
            position.Y = pathY.Evaluate(elapsedTime);

            // With 16.7 ms frames the total reaches 33.4 on the second frame and a burst fires;
            // the reset to zero drops the overshoot.
            if (elapsedTriggerTime >= UsingLifeAnimation.ParticleTriggerInterval)
            {
                foreach (ParticleTriggerModel model in ParticleAnimation.ParticleEmmiters)
                {
                    // The trigger point is made relative to GamePlayRenderer.BoardAnchor and
                    // shifted 20 right and 30 down; ColumnFlash bursts are also moved 240 up.
                    Vector2 triggerVector = position - GamePlayRenderer.BoardAnchor;
                    triggerVector.X += 20; triggerVector.Y += UsingLifeAnimation.ParticleTriggerInterval;
                    // Emitters are chosen by the names given to them in LoadContent.
                    if (model.Name == "Circle")
                        model.Emitter.Trigger(triggerVector);
                    else if (model.Name == "ColumnFlash")
                    {
                        triggerVector.Y -= 24 * 10;
                        model.Emitter.Trigger(triggerVector);
                    }
                }
                elapsedTriggerTime = 0;
            }

            // Clear columns up to y=11 when the life is reaching those columns.
            int posColumn = (int)((position.X - GamePlayRenderer.LeftEdge) / 40f);
            // Columns are 40 px wide from LeftEdge, so X = LeftEdge + 130 gives column 3; the
            // bounds check keeps the index within the 12 flags and board columns.
            if (posColumn >= 0 && posColumn < 12 && !clearedColumns[posColumn])
            {
                for (int posRow = 0; posRow < RowsToClear; posRow++)
                {
                    // Cells are set straight to null, so the marbles in them are removed from the
                    // board.
                    gameplay.Board[posColumn, posRow] = null;
                }
                // Marking the column ensures later frames over the same column clear nothing
                // again.
                clearedColumns[posColumn] = true;

                foreach (ParticleTriggerModel model in ParticleAnimation.ParticleEmmiters)
                {
                    if (model.Name == "ColumnFlash")
                        model.Emitter.Trigger(new Vector2(posColumn * 40 + 20, 220));
                }

            }

            // The position for this frame has already been set before Stop runs, so the last
            // Update still moves the marker.
            if (elapsedTime >= totalAnimationTime)
            {
                Stop(gameTime);
            }
        }

        /// <summary>
        /// Advances the shared particles; this call is separate from each instance's Update.
        /// </summary>
        public static void UpdateStatic(GameTime gameTime)
        {
            ParticleAnimation.Update(gameTime);
        }
        
        /// <summary>
        /// Estimate an animation using provided time.
        /// </summary>
        /// <param name="estmateTime">Time in milliseconds since the animation start.</param>
        /// <returns>Estimated position.</returns>
        public Vector2 EstimatePosition(float estmateTime)
        {
            // Uses the same time base as Update (milliseconds since Start); the curves hold keys
            // only after Start has run.
            return new Vector2(pathX.Evaluate(estmateTime), pathY.Evaluate(estmateTime));
        }

        /// <summary>
        /// The key time is amount times the duration, and the value is the lerp of the endpoints
        /// plus the offset; with amount 0.5, start X 100, end X 500 and offset X 10, the key sits
        /// at half the duration with value 310.
        /// </summary>
        private void AddPathCurvePoint(float amount, float totalAnimationTime, Vector2 offset)
        {
            pathX.Keys.Add(new CurveKey(amount * totalAnimationTime, offset.X + MathHelper.Lerp(startPosition.X, endPosition.X, amount)));
            pathY.Keys.Add(new CurveKey(amount * totalAnimationTime, offset.Y + MathHelper.Lerp(startPosition.Y, endPosition.Y, amount)));
        }

        /// <summary>
        /// Each key's tangent is based on the value change from the previous key to the next one; X
        /// and Y are handled in the same pass with the same indices.
        /// </summary>
        public void SetTangents()
        {
            for (int i = 0; i < this.pathX.Keys.Count; i++)
            {
                // The first key uses itself as the previous key and the last uses itself as the
                // next, so end tangents come from a one-sided difference.
                int prev = i - 1;
                if (prev < 0)
                {
                    prev = i;
                }
                int next = i + 1;
                if (next == this.pathX.Keys.Count)
                {
                    next = i;
                }
                CurveKey key2 = this.pathX.Keys[prev];
                CurveKey key3 = this.pathX.Keys[next];
                CurveKey key = this.pathX.Keys[i];
                SetCurveKeyTangent(ref key2, ref key, ref key3);
                // The adjusted key is written back into the collection at the same index.
                this.pathX.Keys[i] = key;
                key2 = this.pathY.Keys[prev];
                key3 = this.pathY.Keys[next];
                key = this.pathY.Keys[i];
                SetCurveKeyTangent(ref key2, ref key, ref key3);
                this.pathY.Keys[i] = key;
            }
        }

        private static void SetCurveKeyTangent(ref CurveKey prev, ref CurveKey cur, ref CurveKey next)
        {
            float num = next.Position - prev.Position;
            float num2 = next.Value - prev.Value;
            // When the neighbouring values are equal, both tangents are zero, so the key is flat
            // in that coordinate.
            if (System.Math.Abs(num2) < float.Epsilon)
            {
                cur.TangentIn = 0f;
                cur.TangentOut = 0f;
                return;
            }
            // Each tangent is the neighbour value change scaled by its segment's share of the
            // span; with prev (0, 100), cur at 287.5 and next (575, 300), both tangents are
            // 200*287.5/575 = 100.
            cur.TangentIn = (((num2 * (cur.Position - prev.Position)) / num));
            cur.TangentOut = (((num2 * (next.Position - cur.Position)) / num));
        }
    }
}
