using Selnozo.Source.Model.Engine;
using Microsoft.Xna.Framework;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// An entry of a drill animation which represents the specific data of the animation
    /// for a specific marble, in a column of the pool
    /// </summary>
    public class DrillAnimationEntry
    {
        // Current marble fliping location in the animation and the one wen it finished
        // both in screen and board coordinates
        public Vector2 Position;    
        /// <summary>
        /// Board cell of the marble; Position holds the screen coordinates.
        /// </summary>
        public Point BoardPosition;   

        // Color of the marble to be fliped
        public MarbleColor Color;   

        // Used to indicate whether the animation of the marble has started of not (for 
        // synchronizing the marbles inside a column using a timer)
        public bool Started;        


        /// <summary>
        /// Started is always false at construction; the column's timer sets it later.
        /// </summary>
        public DrillAnimationEntry(Vector2 position, Point boardPosition, MarbleColor color)
        {
            Position = position;
            BoardPosition = boardPosition;
            Color = color;
            Started = false;
        }
    }
}
