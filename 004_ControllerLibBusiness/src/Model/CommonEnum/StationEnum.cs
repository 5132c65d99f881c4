/*
 * Implicit values start at zero in both enums.
 */
namespace ControllerLib.Business.Model.CommonEnum
{
    public enum StationEnum
    {
        Empty,
        NotMeasuringTank,
        MeasuringTank,
        /// <summary>
        /// This alias equals 1 and Conveyor equals 0, so printing either value may show either
        /// name.
        /// </summary>
        NotMeasuringWeight = NotMeasuringTank,
        Conveyor = Empty
    }

    public enum TankChangeTypeEnum
    {
        Stock,
        Material
    }
}
