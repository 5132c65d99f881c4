/*
 * Declares an empty class with no members.
 */
namespace ControllerLib.Business.Function
{
    public class CheckZeroSucceed
    {
    }
}
