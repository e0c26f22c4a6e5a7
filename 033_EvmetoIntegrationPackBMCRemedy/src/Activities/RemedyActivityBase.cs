/*
 * Holds the plumbing shared by the Remedy activities. It implements the designer and runtime entry
 * points and forwards each one to a protected overload that derived activities supply. Design and
 * Redesign open a Remedy session, wrap it with the designer in a DesignContext, and set
 * Application and Form before calling the derived method, which reads them to build form lists and
 * inputs. Execute validates first, then opens a SessionOnDemand and an ExecuteContext, reloads
 * Application and Form from the request inputs, and calls the derived Execute. Design-time errors
 * are shown in a message box instead of being thrown.
 */
using System;
using System.Windows.Forms;
using Evmeto.IntegrationPack.BMC.Remedy.Data;
using Evmeto.IntegrationPack.BMC.Remedy.Domain;
using Evmeto.IntegrationPack.BMC.Remedy.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.BMC.Remedy.Extensions;
using Evmeto.IntegrationPack.BMC.Remedy.Interface;

namespace Evmeto.IntegrationPack.BMC.Remedy.Activities
{
    public abstract class RemedyActivityBase : IActivityWithRedesign
    {
        /// <summary>
        /// Supplies RemedyConfiguration to design sessions and ShowDisplayOnly to redesign, and the
        /// whole object is passed to SessionOnDemand at run time.
        /// </summary>
        [ActivityConfiguration]
        public ActivityConfiguration Configuration { get; set; }

        /// <summary>
        /// Set by each entry point from the Remedy Application input before the derived method
        /// runs; the derived Redesign and Execute read it.
        /// </summary>
        [ActivityOutput("Remedy Application", "The application that contains request that was created.")]
        public string Application { get; protected set; }

        /// <summary>
        /// Set the same way from the Remedy Form input. In Redesign it is read after the possible
        /// clear, so it reflects that clear.
        /// </summary>
        [ActivityOutput("Remedy Form", "The form that contains the request that was created.")]
        public string Form { get; protected set; }

        #region IActivity


        public void Design(IActivityDesigner designer)                                         // Implementation of IActivity
        {
            try
            {
                using (var session = RemedySessionFactory.Instance.CreateSession())
                {
                    // The session is initialized before DesignContext uses it, and the using block
                    // disposes it once the derived method returns or throws.
                    session.Initialize(Configuration.RemedyConfiguration);

                    var context = new DesignContext(session, designer);
                    // Reset so that a first design starts with no application or form, whatever an
                    // earlier call left in these properties.
                    Application = string.Empty;
                    Form = string.Empty;
                    Design(context);
                }
            }
            catch (Exception e)
            {
                // The exception is shown to the designer user and then swallowed, so the activity
                // keeps only the inputs added before the failure.
                MessageBox.Show(e.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)          // Implementation of IActivityWithRedesign
        {
            try
            {
                using (var session = RemedySessionFactory.Instance.CreateSession())
                {
                    session.Initialize(Configuration.RemedyConfiguration);

                    var context = new DesignContext(session, designer, request.RedesignInputs);
                    // This must be set before the derived Redesign runs, because that method uses
                    // it to list the application's forms.
                    Application = context.GetInputValue("Remedy Application").AsString();

                    // if the application list has changed, we need to clear any input that references a form
                    if (request.ChangedPropertyName == "Remedy Application")
                    {
                        // This runs before Form is read below, so Form receives the cleared value
                        // rather than a form name from the previous application.
                        context.ClearInput("Remedy Form");
                    }
                    Form = context.GetInputValue("Remedy Form").AsString();
                    // Applied to the context before the derived Redesign adds any inputs.
                    context.EditDisplayOnlyFields = Configuration.ShowDisplayOnly;
                    Redesign(context);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Validate(IActivityRequest request)
        {
            // The license check comes first, then the application and form checks, then any checks
            // from the derived class.
            var context = new ValidationContext(request.Inputs);
            context.VerifyLicense();
            context.VerifyThat("Remedy Application").IsNotNullOrEmpty();
            context.VerifyThat("Remedy Form").IsNotNullOrEmpty();
            Validate(context);

        }

        public void Execute(IActivityRequest request, IActivityResponse response)           // Implementation of IActivity
        {

            // Validation runs again at the start of each execution, so the license and required
            // inputs are rechecked at run time.
            Validate(request);

            // SessionOnDemand receives the whole configuration, and the using block disposes it
            // after the derived Execute returns or throws.
            using (var session = new SessionOnDemand(Configuration))
            {
                var context = new ExecuteContext(session, request, response);
                Application = context.GetInputValue("Remedy Application").AsString();
                Form = context.GetInputValue("Remedy Form").AsString();

                // Runtime exceptions are not caught here, unlike in the design-time methods.
                Execute(context);

            }

        }

        #endregion

        /// <summary>
        /// When overriden in a derived class, renders controls for the schedule designer.
        /// </summary>
        /// <param name="context"></param>
        protected abstract void Design(IDesignContext context);

        /// <summary>
        /// When overriden in a derived class, renders controls for the Runbook Designer.
        /// </summary>
        /// <param name="context"></param>
        protected virtual void Redesign(IDesignContext context)
        {
        }

        /// <summary>
        /// When overriden in a derived class, validates activity input.
        /// </summary>
        /// <param name="context"></param>
        protected virtual void Validate(IValidationContext context)
        {
        }

        /// <summary>
        /// When overriden in a derived class, executes the activity.
        /// </summary>
        /// <param name="context"></param>
        protected abstract void Execute(IExecuteContext context);
    }
}
