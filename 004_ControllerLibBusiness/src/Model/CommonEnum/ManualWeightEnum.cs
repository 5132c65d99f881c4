/*
 * Two enums, each giving a three-stage weighing state that starts at defualt zero.
 */
namespace ControllerLib.Business.Model.CommonEnum
{
    public enum ManualWeightEnum
    { 
    defualt = 0,
    Measuring=1,
    Complete=2
    }
    public enum TotalWeightEnum
    {
        defualt = 0,
        DownLoad = 1,
        Complete = 2
    }
}
