/*
 * Names three station action modes, valued zero to two.
 */
namespace ControllerLib.Business.Model.CommonEnum
{
    public enum ActionStationsEnum
    {
        Staions = 0,
        StationsTotalCheck = 1,
        StationsManual = 2
    }
}
