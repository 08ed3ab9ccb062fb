/*
 * Tracks a row of danger items that fill from the lowest index upward and empty from the highest
 * index downward, with each item animating its own change. AddDanger and ReduceDanger each change
 * at most one item per call. Clear starts a staggered sweep that turns off lit items from the top,
 * one every 70 ms. Update must be called every frame, both to advance the item animations and to
 * move a clear forward. Reset replaces the item array, so any array already obtained from Items
 * becomes stale.
 */
using System;
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Engine
{
    public class DangerBar
    {
        private const double ClearNextItemInterval = 70.0; // time in miliseconds
        private DanberBarState state;

        /// <summary>
        /// Array of items that form this bar.
        /// </summary>
        private DangerBarItem[] items;
        private int lastClearedItemIndex;
        private double timeElapsedSinceLastItemCleared;

        public DangerBarItem[] Items
        {
            get { return items; }
        }

        public bool IsFull
        {
            get
            {
                // While a clear is running, the bar never reports full, even if every item is
                // still lit.
                if (state == DanberBarState.Clearing)
                    return false;

                // An item that is still turning on counts as filled.
                for (int i = 0; i < items.Length; i++)
                    if (items[i].State != DangerBarItemState.On && items[i].State != DangerBarItemState.TurningOn)
                        return false;

                return true;
            }
        }

        public DangerBar()
        {
            // A new bar starts with a single item until Reset is called with a real count.
            Reset(1);
        }

        public void Reset(int itemCount)
        {
            // Setting Idle here abandons any clear in progress, because the old items are thrown
            // away.
            state = DanberBarState.Idle;

            items = new DangerBarItem[itemCount];
            for (int i = 0; i < items.Length; i++)
                items[i] = new DangerBarItem();
        }

        public void Clear()
        {
            if (state == DanberBarState.Clearing)
                return;

            state = DanberBarState.Clearing;

            timeElapsedSinceLastItemCleared = 0.0;
            // Starting at Length means the pre-decrement in ClearNextItem checks the last item
            // first.
            lastClearedItemIndex = items.Length;
            // The first lit item is turned off at once, not after the first 70 ms interval.
            ClearNextItem();
        }

        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < items.Length; i++)
                items[i].Update(gameTime);

            if (state == DanberBarState.Clearing)
            {
                timeElapsedSinceLastItemCleared += gameTime.ElapsedGameTime.TotalMilliseconds;
                if (timeElapsedSinceLastItemCleared >= ClearNextItemInterval)
                {
                    ClearNextItem();
                    // The timer goes back to zero rather than carrying over the excess, so a long
                    // frame does not bring the next clear any sooner.
                    timeElapsedSinceLastItemCleared = 0.0;
                }
            }
        }

        public int AddDanger()
        {
            // Adding danger during a clear turns every item off instantly and ends the clear, so
            // new danger fills again from index 0.
            if (state == DanberBarState.Clearing)
            {
                // instantly clear whole bar
                for (int i = 0; i < items.Length; i++)
                    items[i].Off();

                state = DanberBarState.Idle;                
            }

            int turnOnIndex = -1;

            for (int i = 0; i < items.Length; i++)
                if (items[i].State == DangerBarItemState.Off || items[i].State == DangerBarItemState.TurningOff)
                {
                    turnOnIndex = i;
                    break;
                }

            // When every item is already lit, nothing changes and the last index is returned.
            if (turnOnIndex == -1)
                return items.Length - 1;

            // The final slot switches on instantly, without animation. For example, with 5 items
            // and 4 lit, index 4 becomes On at once and 4 is returned.
            if (turnOnIndex == items.Length - 1)
                items[turnOnIndex].On();
            else
                items[turnOnIndex].TurnOn();

            return turnOnIndex;
        }

        public int ReduceDanger()
        {
            int turnOffIndex = -1;

            for (int i = items.Length - 1; i >= 0; i--)
                if (items[i].State == DangerBarItemState.On || items[i].State == DangerBarItemState.TurningOn)
                {
                    turnOffIndex = i;
                    break;
                }

            // Returns -1 when no item is lit or turning on.
            if (turnOffIndex == -1)
                return -1;

            items[turnOffIndex].TurnOff();

            return turnOffIndex;
        }

        private void ClearNextItem()
        {
            // The pre-decrement resumes just below the last cleared index, skips unlit items, and
            // turns off at most one lit item per call.
            while (--lastClearedItemIndex >= 0)
                if (items[lastClearedItemIndex].State == DangerBarItemState.On || items[lastClearedItemIndex].State == DangerBarItemState.TurningOn)
                {
                    items[lastClearedItemIndex].TurnOff();
                    break;
                }

            // The clear only ends on a call that finds nothing more to turn off. For example, with
            // items [On, On, Off], index 1 turns off at once, index 0 after 70 ms, and the bar
            // becomes Idle after a further 70 ms.
            if (lastClearedItemIndex < 0)
                state = DanberBarState.Idle;
        }
    }
}
