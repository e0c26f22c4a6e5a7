/*
 * Fluent validation chain: the two emptiness checks return the same interface, while IsInteger,
 * IsDouble and IsDateTime switch to a typed VerifyContext.
 */
namespace Evmeto.Common.Integration.Verify
{
    public interface IVerifyContext
    {
        IVerifyContext IsNotNullOrEmpty();
        IVerifyContext IsNotNullOrWhitespace();
        VerifyContext<int> IsInteger();
        VerifyContext<double> IsDouble();
        VerifyContext<System.DateTime> IsDateTime();
    }
}
