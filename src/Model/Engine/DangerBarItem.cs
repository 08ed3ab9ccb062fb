/*
 * Animates one danger bar slot through Off, TurningOn, On and TurningOff, with Transition giving a
 * 0–1 progress value for drawing. Update advances the timer and settles the item into On or Off
 * once the matching duration has passed. TurnOn and TurnOff reverse a change partway through while
 * keeping the progress continuous, and On and Off jump to the end state immediately.
 */
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Engine
{
    public class DangerBarItem
    {
        public const float Width = 40f;
        public const float Height = 40f;

        private const double TurnOnTime = 382.0; // time in miliseconds
        private const double TurnOffTime = 335.0; // time in miliseconds

        public double ElapsedTime; // time in miliseconds

        public DangerBarItemState State = DangerBarItemState.Off;

        public float Transition
        {
            get
            {
                switch (State)
                {
                    case DangerBarItemState.TurningOn:
                        // Rises from 0 to 1 over 382 ms while turning on; the TurningOff case
                        // falls from 1 to 0 over 335 ms.
                        return (float)(ElapsedTime / TurnOnTime);

                    case DangerBarItemState.TurningOff:
                        return 1f - (float)(ElapsedTime / TurnOffTime);

                    case DangerBarItemState.On:
                        return 1f;

                    default:
                        return 0.0f;
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            switch (State)
            {
                case DangerBarItemState.TurningOn:
                    ElapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;
                    // Any time past the duration is discarded when the item settles, and
                    // ElapsedTime restarts at zero.
                    if (ElapsedTime >= TurnOnTime)
                    {
                        State = DangerBarItemState.On;
                        ElapsedTime = 0.0;
                    }
                    break;

                case DangerBarItemState.TurningOff:
                    ElapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;
                    if (ElapsedTime >= TurnOffTime)
                    {
                        State = DangerBarItemState.Off;
                        ElapsedTime = 0.0;
                    }
                    break;
            }
        }

        /// <summary>
        /// Animates bar item appearing (if it is turning off, turn it on)
        /// </summary>
        public void TurnOn()
        {
            if (State == DangerBarItemState.On || State == DangerBarItemState.TurningOn)
                return;

            // Reversing keeps the visible progress. For example, TurningOff at 100 ms gives
            // Transition ≈ 0.701, so ElapsedTime becomes ≈ 268 ms and the turn-on continues from
            // 0.701.
            if (State == DangerBarItemState.TurningOff)
                ElapsedTime = Transition * TurnOnTime;
            else
                ElapsedTime = 0;

            State = DangerBarItemState.TurningOn;
        }

        /// <summary>
        /// Animates bar item disappearing (if it is turning on,turn it off)
        /// </summary>
        public void TurnOff()
        {
            if (State == DangerBarItemState.Off || State == DangerBarItemState.TurningOff)
                return;

            // For example, TurningOn at 191 ms gives Transition = 0.5, so ElapsedTime becomes
            // 167.5 ms, and the turn-off progress 1 − 167.5/335 is also 0.5.
            if (State == DangerBarItemState.TurningOn)
                ElapsedTime = (1f - Transition) * TurnOffTime;
            else
                ElapsedTime = 0;

            State = DangerBarItemState.TurningOff;
        }

        /// <summary>
        /// Turns bar item on immediately without animation
        /// </summary>
        public void On()
        {
            State = DangerBarItemState.On;
            ElapsedTime = 0.0;
        }

        /// <summary>
        /// Turns bar item off immediately without animation
        /// </summary>
        public void Off()
        {
            State = DangerBarItemState.Off;
            ElapsedTime = 0.0;
        }
    }
}
