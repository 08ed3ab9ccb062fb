/*
 * Item state: steady on or off, or changing between them.
 */
namespace Selnozo.Source.Model.Engine
{
    public enum DangerBarItemState
    {
        On,
        Off,
        TurningOn,
        TurningOff
    }
}
