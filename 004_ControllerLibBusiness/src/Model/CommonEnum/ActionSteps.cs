/*
 * Defines step codes for a station action sequence, with the check steps interleaved among the
 * action steps by value.
 */
namespace ControllerLib.Business.Model.CommonEnum
{
    public enum ActionSteps
    {
        Default = 0,
        FirstIntoBarrel = 1,
        IntoBarrel = 2,
        Conveyor = 3,
        ScaleUp = 4,
        ScaleDown=5,
        ConveyerStop = 6,
        StationMove = 7,
        DebugLockingJudge = 8,
        DebugLocking = 9,
        DebugLockingComplete=10,
        Testing_01_Zero=11,
        FirstIntoBarrelJudge=12,
        IntoBarrelJudge=13,
        ConveyorJudge=14,
        TotalRecheckJudge =15,
        DebugTotalRecheck =16,
        TotalRecheckComplete=17,
        TotalInRecheck=18,
        TotalCheckDebugLockingJudge=19,
        TotalCheckDebugLocking = 20,
        TotalCheckDebugLockingComplete=21,
       

    }
    /// <summary>
    /// Every member here carries the same number as its namesake in ActionSteps, so an integer cast
    /// between the two keeps the name; codes such as 8, 10 or 12 get no name here.
    /// </summary>
    public enum ActionStepsN
    {
        Default = 0,
        FirstIntoBarrel = 1,
        IntoBarrel = 2,
        Conveyor = 3,
        ScaleUp = 4,
        ScaleDown = 5,
        ConveyerStop = 6,
        StationMove = 7,
        DebugLocking = 9,
        Testing_01_Zero = 11,
        TotalRecheckJudge = 15,
        DebugTotalRecheck = 16,
        TotalCheckDebugLockingJudge = 19
    }
}
