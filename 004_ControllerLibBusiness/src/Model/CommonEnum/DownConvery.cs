/*
 * Numbers the stages of a lowering sequence, from Default 0 to HandshakeComplete 6.
 */
namespace ControllerLib.Business.Model.CommonEnum
{
    public enum DownConvery
    {
        Default = 0,
        Down=1,
        DownComplete=2,
        SaveEndStationComplete=3,//输送线停止并且补偿完成
        MoveComplete=4,
        HandshakeStart = 5,
        HandshakeComplete = 6,
    }
}
