namespace Selnozo.Source.Model.Engine
{
    /// <summary>
    /// The colour of a marble. Values 0 to 9 follow the order of Marble.marbleColors, which
    /// indexes its table with them; Blocker is the "no colour" value that matches nothing.
    /// </summary>
    public enum MarbleColor
    {
        Red,
        Green,
        Blue,
        Yellow,
        Orange,
        Pink,
        Purple,
        Emerald,
        Lavender,
        DarkRed,
        Blocker
    }
}
