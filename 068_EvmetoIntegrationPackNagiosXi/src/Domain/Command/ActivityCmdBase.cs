/*
 * Splits each activity command into a design step and a run step. Execute always calls Validate
 * before DoExecute and then publishes whatever publisher DoExecute returns, so a validation
 * exception means nothing is executed or published. Shared helpers check required inputs and apply
 * post filters through PostFilter.
 */
namespace Evmeto.IntegrationPack.NagiosXi.Domain.Command
{
    using System;
    using System.Collections.Generic;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public abstract class ActivityCmdBase : IActivityCmd
    {

        protected abstract void DoDesign(IDesignContext ctx);
        protected abstract IPublisher DoExecute(IExecuteContext ctx);
        protected abstract void Validate(IExecuteContext ctx);
        /// <summary>
        /// Gives the local time seven days before now, with a literal T between date and time and
        /// no time zone.
        /// </summary>
        protected string StartTimeDefault
        {
            get
            {
                return (DateTime.Now - new TimeSpan(7,0,0,0)).ToString("yyyy-MM-ddTHH:mm:ss");
            }
        }
        protected string EndTimeDefault
        {
            get
            {
                return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            }
        }
        public string Name { get; set; }

        public void Design(IDesignContext ctx)
        {
            DoDesign(ctx);
        }

        public void Execute(IExecuteContext ctx)
        {
            Validate(ctx);
            DoExecute(ctx).Publish(ctx.ActivityResponse);
        }

        protected void ValidateRequiredInput(string inputName, IInputContext ctx)
        {
            if (ctx.IsNullOrEmpty(inputName))
            {
                // The message combines the Name property, set from outside this class, with the
                // missing input's name.
                throw ExceptionFactory.MissingRequiredInput(Name, inputName);
            }
        }

        protected void ValidateRequiredInputValue(string inputName, string requiredInputValue, IInputContext ctx)
        {
            var value = ctx[inputName].AsString();
            // Compares as exact, case-sensitive text, so "true" and "True" differ and throw.
            if (value != requiredInputValue)
            {
                throw ExceptionFactory.UnexpectedInputValue(Name, inputName, value, requiredInputValue);
            }
        }

        protected ICollection<T> DoPostFiltering<T>(
            ICollection<T> inputs,
            ICollection<IFilterCriteria> postFilters)
        {
            return PostFilter.Filter(inputs, postFilters);
        }
    }
}
