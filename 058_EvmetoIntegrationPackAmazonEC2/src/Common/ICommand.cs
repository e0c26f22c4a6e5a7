namespace Evmeto.IntegrationPack.Amazon.EC2.Common
{
    /// <summary>
    /// One EC2 operation: it designs its inputs and outputs, and runs with the activity's inputs.
    /// </summary>
    public interface ICommand
    {
        void Design(IDesignContext context);

        void Execute(IExecuteContext context);
    }
}
