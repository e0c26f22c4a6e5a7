using System;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    using System.Globalization;
    using System.Text;
    using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

    /// <summary>
    /// <para>ErrorUtility represents a VMware utility class.</para>
    /// <para>It contains a collection of general and support methods.</para>
    /// </summary>
    public abstract class ErrorUtility
    {
        /// <summary>
        /// Gets the vim client.
        /// </summary>
        private VimClient VimClient { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorUtility" /> class.
        /// </summary>
        /// <param name="vimClient">The vim client.</param>
        protected ErrorUtility(VimClient vimClient)
        {
            VimClient = vimClient;
        }

        /// <summary>
        /// Checks if the task has resulted in an error.
        /// </summary>
        /// <param name="taskRef">Task reference.</param>
        /// <param name="taskState">The return state of the task.</param>
        /// <param name="taskErrorMsg">The return error message of the task. Empty string if no error occurred.</param>
        /// <returns>True if the task has failed, False otherwise.</returns>
        protected bool CheckTaskError(ManagedObjectReference taskRef, out TaskInfoState taskState, out string taskErrorMsg)
        {
            // Only the task state and error are fetched, keeping the request small.
            var task = (Task)this.VimClient.GetView(taskRef, ServiceUtility.Properties("Info.State", "Info.Error"));

            if (task == null || task.Info == null)
            {
                // A missing task or task info is reported as an error rather than as success.
                throw new VsphereServiceException("CheckTask error.");
            }

            taskState = task.Info.State;
            // taskErrorMsg stays empty both for tasks that did not fail and for failed tasks that
            // have no error detail.
            taskErrorMsg = string.Empty;

            if (task.Info.State != TaskInfoState.error)
            {
                return false;
            }

            if (task.Info.Error == null)
            {
                return true;
            }

            taskErrorMsg = MethodFaultMsg("CheckTask error.", task.Info.Error);

            return true;
        }

        /// <summary>
        /// Constructs an error message from a localized method fault.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="fault">Localized method fault.</param>
        /// <returns>Error message.</returns>
        protected static string MethodFaultMsg(string msg, LocalizedMethodFault fault)
        {
            if (fault == null)
            {
                return msg;
            }

            // The fault's localized message replaces the caller's msg, so msg appears only when no
            // fault is given.
            return MethodFaultMsg(fault.LocalizedMessage, fault.Fault);
        }

        /// <summary>
        /// Constructs an error message from a method fault.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="fault">Method fault.</param>
        /// <returns>Error message.</returns>
        private static string MethodFaultMsg(string msg, MethodFault fault)
        {
            var messageBuilder = new StringBuilder();

            // IsNullOrEmpty here is an extension method, so msg may be null without throwing.
            if (!msg.IsNullOrEmpty())
            {
                messageBuilder.AppendLine(msg);
            }

            MethodFaultMsg(fault, messageBuilder);

            return messageBuilder.ToString();
        }

        /// <summary>
        /// Constructs an error message from a method fault.
        /// </summary>
        /// <param name="methodFault">Method fault.</param>
        /// <param name="msgBuilder">String builder.</param>
        private static void MethodFaultMsg(MethodFault methodFault, StringBuilder msgBuilder)
        {
            if (methodFault == null || methodFault.FaultMessage == null)
            {
                return;
            }

            // The fault messages are appended from last to first; for three messages the order is
            // 3, 2, 1.
            for (var i = methodFault.FaultMessage.Length; i > 0; i--)
            {
                msgBuilder.AppendLine(methodFault.FaultMessage[i - 1].Message);
            }
        }

        /// <summary>
        /// Constructs an error message from an exception.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="ex">Exception.</param>
        /// <returns>Error message.</returns>
        private static string VimExceptionMsg(string msg, VimException ex)
        {
            if (ex == null)
            {
                return msg;
            }

            // The text becomes "msg. exception message" followed by each fault message on its own
            // line.
            return MethodFaultMsg(ErrorMsg(msg, ex), ex.MethodFault);
        }

        /// <summary>
        /// Constructs an error message from an exception.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="ex">Exception.</param>
        /// <returns>Error message.</returns>
        private static string ErrorMsg(string msg, Exception ex)
        {
            if (ex == null)
            {
                return msg;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}. {1}", msg, ex.Message);
        }

        /// <summary>
        /// Creates a new instance of <see cref="VsphereServiceException"/> class.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="ex">Exception.</param>
        /// <returns>The new instance of <see cref="VsphereServiceException"/> class.</returns>
        public static VsphereServiceException VsphereServiceException(string msg, VimException ex)
        {
            // The original exception is kept as the inner exception for callers who need the raw
            // fault.
            return new VsphereServiceException(VimExceptionMsg(msg, ex), ex);
        }

        /// <summary>
        /// Creates a new instance of <see cref="VsphereServiceException"/> class.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="ex">Exception.</param>
        /// <returns>The new instance of <see cref="VsphereServiceException"/> class.</returns>
        public static VsphereServiceException VsphereServiceException(string msg, Exception ex)
        {
            return new VsphereServiceException(ErrorMsg(msg, ex), ex);
        }
    }
}
