/*
 * Names three conveyor check cases; unlike ActionSteps, Conveyor is zero here.
 */
namespace ControllerLib.Business.Model.CommonEnum
{
    public enum CheckConveyorEnum
    {
        Conveyor=0, FirstIntoBarrel=1,IntoBarrel=2
    }
}
