namespace ControllerLib.Business.Model.CommonEnum
{
    public enum StationEnum
    {
        Empty,
        NotMeasuringTank,
        MeasuringTank
    }

    public enum TankChangeTypeEnum
    {
        Stock,
        Material
    }
}
