/*
 * Provides the shared base for activity commands. Design hands straight to the subclass's
 * DoDesign, while Execute, DoDesign and Validate are left to subclasses. Subclasses also reuse the
 * two input checks defined here. Both checks raise an InvalidActivityException built by
 * ExceptionFactory.
 */
using Evmeto.Common.PowerShellFramework.Context;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command
{
    public abstract class ActivityCommandBase : IActivityCommand
    {
        public string Name { get; set; }

        public void Design(IDesignContext ctx)
        {
            DoDesign(ctx);
        }

        public abstract void Execute(IExecuteContext ctx);

        protected abstract void DoDesign(IDesignContext ctx);

        protected abstract void Validate(IExecuteContext ctx);

        protected void ValidateRequiredInput(string inputName, IInputContext ctx)
        {
            // The message uses Name, which CommandFactory sets to the category-qualified key, so
            // the error says which activity is missing the input.
            if (ctx.IsNullOrEmpty(inputName))
            {
                throw ExceptionFactory.MissingRequiredInputException(Name, inputName);
            }
        }

        protected static void ValidatePasswordsMatch(IInputContext ctx, string pw1PropName, string pw2PropName)
        {
            // The check is skipped only when neither input is present. If either one is present,
            // both must exist and match as strings.
            if (!ctx.ContainsInput(pw1PropName) && !ctx.ContainsInput(pw2PropName)) return;

            var pw1 = ctx[pw1PropName];
            var pw2 = ctx[pw2PropName];
            if (pw1 == null || pw2 == null || pw1.AsString() != pw2.AsString())
            {
                throw ExceptionFactory.PasswordFieldsMustMatch(pw1PropName, pw2PropName);
            }
        }
    }
}
