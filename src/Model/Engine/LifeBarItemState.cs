/*
 * Life bar item: on, off, or turning to either.
 */
namespace Selnozo.Source.Model.Engine
{
    public enum LifeBarItemState
    {
        On,
        Off,
        TurningOn,
        TurningOff
    }
}
