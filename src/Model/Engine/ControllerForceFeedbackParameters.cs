/*
 * Plain data holder for left and right controller feedback values.
 */
namespace Selnozo.Source.Model.Engine
{
    public class ControllerForceFeedbackParameters
    {
        public float LeftValue;
        public float RightValue;
    }
}
