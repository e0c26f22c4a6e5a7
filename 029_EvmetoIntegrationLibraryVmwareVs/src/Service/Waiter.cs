/*
 * Polls a caller-supplied condition on a fixed sleep interval until it holds or a timeout passes.
 * The result is a WaitResult that reports elapsed time, poll count and whether the wait gave up.
 * VmWaiter maps a requested VM state to a condition that re-reads the VM status from the vSphere
 * service on each poll. It runs that condition through the static Wait, which uses the default
 * 2-second interval.
 */
using System;
using System.Globalization;
using System.Threading;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    public class WaitResult
    {
        public WaitResult()
        {
            WaitedMs = 0;
            WaitedCycles = 0;
            TimedOut = false;
        }
        public int WaitedMs { get; set; }
        public int WaitedCycles { get; set; }
        public bool TimedOut { get; set; }
    }

    public class Waiter
    {
        private readonly int _waitIntervalMs;
        public const int WaitIntervalMsDefault = 2000; // 2 sec

        public Waiter()
        {
            _waitIntervalMs = WaitIntervalMsDefault;
        }
        public Waiter(int waitIntervalMs)
        {
            // Zero or negative intervals fall back to the 2-second default, so the loop always
            // sleeps between polls.
            _waitIntervalMs = waitIntervalMs > 0 ? waitIntervalMs : WaitIntervalMsDefault;
        }

        public WaitResult DoWait(Func<bool> checkCondition, int timeoutSeconds)
        {
            var waitResult = new WaitResult();
            while (true)
            {
                // Sleeps before the first check, so even a condition that already holds costs one
                // full interval.
                Thread.Sleep(_waitIntervalMs);
                waitResult.WaitedMs += _waitIntervalMs;
                waitResult.WaitedCycles++;

                // Success is tested before the timeout, so a condition met on the last cycle is
                // reported as not timed out. An exception from the condition propagates out of
                // DoWait.
                if (checkCondition.Invoke())
                    break;

                if (timeoutSeconds > 0)
                {
                    // With a 2000 ms interval and timeoutSeconds 5, checks run at 2000, 4000 and
                    // 6000 ms. At 6000 >= 5000 it returns TimedOut after 3 cycles. A
                    // timeoutSeconds of zero or less skips this check and waits indefinitely.
                    if (waitResult.WaitedMs >= timeoutSeconds * 1000)
                    {
                        waitResult.TimedOut = true;
                        return waitResult;
                    }
                }
            }
            waitResult.TimedOut = false;
            return waitResult;
        }

        public static WaitResult Wait(Func<bool> checkCondition, int timeoutSeconds)
        {
            // static method, pass a default wait interval
            var waiter = new Waiter();
            return waiter.DoWait(checkCondition, timeoutSeconds);
        }
    }

    public class VmWaiter : Waiter
    {
        public VmWaiter()
        {
        }

        public VmWaiter(int waitIntervalMs) :
            base(waitIntervalMs)
        {
        }

        public static WaitResult WaitForVm(string vmMor, string state, int waitTimeoutSeconds, IVsphereService service)
        {
            // Matching is exact and case-sensitive, and any other input throws. Each condition
            // compares against the state string the API returns.
            switch (state)
            {
                case "VM Powered On"://supported as entered by user
                case "poweredOn"://supported as input from API
                    return Wait(() => GetVmPowerState(vmMor, service) == "poweredOn", waitTimeoutSeconds);

                case "VM Powered Off":
                case "poweredOff":
                    return Wait(() => GetVmPowerState(vmMor, service) == "poweredOff", waitTimeoutSeconds);

                case "VM Guest OS Running":
                case "running":
                    return Wait(() => GetVmGuestOsState(vmMor, service) == "running", waitTimeoutSeconds);

                case "VM Tools Running":
                case "guestToolsRunning":
                    return Wait(() => GetVmToolsRunningStatus(vmMor, service) == "guestToolsRunning", waitTimeoutSeconds);

                default:
                    throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, @"Invalid state specified to wait for: {0}.", state));
            }
        }

        private static string GetVmToolsRunningStatus(string vmMor, IVsphereService service)
        {
            var status = service.Vm.GetVmStatus(MoRef.VmRef(vmMor));
            return status.VmToolsRunningStatus;
        }

        private static string GetVmGuestOsState(string vmMor, IVsphereService service)
        {
            var status = service.Vm.GetVmStatus(MoRef.VmRef(vmMor));
            return status.VmGuestOsState;
        }

        private static string GetVmPowerState(string vmMor, IVsphereService service)
        {
            var status = service.Vm.GetVmStatus(MoRef.VmRef(vmMor));
            return status.VmPowerState;
        }
    }
}
