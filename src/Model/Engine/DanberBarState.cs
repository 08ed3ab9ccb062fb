/*
 * Two bar states: at rest, or clearing.
 */
namespace Selnozo.Source.Model.Engine
{
    public enum DanberBarState
    {
        Idle,
        Clearing
    }
}
