/*
 * Base class for the activity commands. Design only forwards to DoDesign, which declares inputs,
 * outputs and filters. Execute runs Validate first, so a missing or out-of-range input throws
 * before any service call is made. It then calls DoExecute and writes the publisher it returns
 * into ctx.ActivityResponse. The shared helpers build the sorted name lists shown in the alert
 * list browsers.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.Integration.Activity.Context2;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Evmeto.IntegrationPack.Vmware.Vrops.Context;
using Evmeto.IntegrationPack.Vmware.Vrops.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Domain.Command
{
    public abstract class ActivityCmdBase : IActivityCmd
    {
        public string Name { get; set; }

        public void Design(IDesignContext ctx)
        {
            DoDesign(ctx);
        }

        protected abstract void DoDesign(IDesignContext ctx);

        public void Execute(IExecuteContext ctx)
        {
            Validate(ctx);
            // The response is written only after DoExecute returns, so an exception thrown in
            // DoExecute publishes nothing.
            DoExecute(ctx).Publish(ctx.ActivityResponse);
        }

        protected abstract IPublisher DoExecute(IExecuteContext ctx);

        protected abstract void Validate(IExecuteContext ctx);

        protected void ValidateRequiredInput(string inputName, IExecuteContext ctx)
        {
            // The check runs against the activity's own Name, so the message says which activity
            // lacks the input.
            if (ctx.IsNullOrEmpty(inputName))
                throw ExceptionFactory.RequiredInputEx(inputName, Name);
        }

        protected void ValidateMinValue(string inputName, int minValue, IExecuteContext ctx)
        {
            if (ctx[inputName].AsInt32() < minValue)
                throw ExceptionFactory.MinValueException(inputName, minValue);
        }

        protected static List<string> GetAlertTypeNames(IList<VropsAlertType> alertTypes)
        {
            // Duplicate alternate names are removed and the rest sorted, so {"B","A","B"} becomes
            // ["A","B"].
            return alertTypes.Select(t => t.AlternateName).Distinct().OrderBy(t => t).ToList();
        }

        protected static List<string> GetAlertSubtypeNames(IList<VropsAlertType> alertTypes)
        {
            var subtypeNames = new List<string>();
            foreach (var alertType in alertTypes)
            {
                subtypeNames.AddRange(alertType.SubTypes.Select(st => st.Name));
            }
            // Subtypes of every alert type are merged into one sorted list without duplicates.
            return subtypeNames.Distinct().OrderBy(st => st).ToList();
        }

        /// <summary>
        /// Each access creates a new NullPublisher.
        /// </summary>
        protected static NullPublisher NullPublisher => new NullPublisher();
    }
}
