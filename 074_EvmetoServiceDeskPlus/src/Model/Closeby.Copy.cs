/*
 * Holds the same two labels as CloseBy under a name that differs only in letter case; C# treats
 * Closeby and CloseBy as separate classes.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal static class Closeby
    {
        public const string RequestId = "Request ID";
        public const string InputObject = "Input Object";
    }
}
