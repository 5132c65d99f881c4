// Stand-in for the sign-in service MenuAuthority.exe: the program loads it as a MEF part only; Main does nothing.
namespace MenuAuthority
{
    internal static class Program
    {
        private static void Main()
        {
        }
    }
}
