/*
 * Gives activity commands a shared lifecycle. Design forwards to the subclass's DoDesign to
 * declare inputs. Execute runs the subclass's Validate, then DoExecute, then publishes the
 * publisher DoExecute returns into the activity response. The validation helpers throw
 * ExceptionFactory errors, so a bad input stops the run before DoExecute is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.Common.Extensions;
using ServiceInterface = Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using static Evmeto.IntegrationPack.Vmware.Vsphere.Strings;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public abstract class ActivityCmdBase : IActivityCmd
    {
        public string Name { get; set; }

        public void Design(IDesignContext ctx)
        {
            DoDesign(ctx);
        }

        public void Execute(IExecuteContext ctx)
        {
            // Validate must come first: the DoExecute implementations read inputs directly and
            // call the VM domain, so a thrown error here stops the run before any such call.
            Validate(ctx);
            // Publish is called on the result with no null check, so commands with nothing to
            // report return NullPublisher rather than null.
            DoExecute(ctx).Publish(ctx.ActivityResponse);
        }
        
        protected abstract void DoDesign(IDesignContext ctx);
        protected abstract IPublisher DoExecute(IExecuteContext ctx);
        protected abstract void Validate(IExecuteContext ctx);

        protected void ValidateRequiredInput(string inputName, IInputContext ctx)
        {
            // The activity Name is included in the error along with the input name.
            if (ctx.IsNullOrEmpty(inputName))
            {
                throw ExceptionFactory.MissingRequiredInputException(Name, inputName);
            }
        }
        public static void ValidateMinValue(string inputName, IInputContext ctx, int minValue)
        {
            // The input is read as Int32. For example, with minValue 1 a value of 0 throws
            // ValueTooSmallException naming the input and the limit.
            if (ctx[inputName].AsInt32() < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(inputName, minValue);
            }
        }
        protected static NullPublisher NullPublisher => new NullPublisher();

        protected static void AddDiskProvisioning(ICollection<DiskDriveInfo> diskDriveInfo, string diskProvisioning, string diskDriveKey)
        {
            // With no provisioning text nothing is added, even when device keys are supplied.
            if (diskProvisioning.IsNullOrEmpty())
            {
                return;
            }
            
            var provisions = diskProvisioning.Split(',');

            // Without keys, a single entry is added from the first provisioning value only,
            // untrimmed and with no DeviceKey.
            if (diskDriveKey.IsNullOrEmpty())
            {
                diskDriveInfo.Add(new DiskDriveInfo
                {
                    DiskProvisioning = provisions.First()
                });

                return;
            }

            var keys = diskDriveKey.Split(',');

            for (var idx = 0; idx < keys.Length; ++idx)
            {
                var key = keys[idx];
                // Values pair by position when the counts match; otherwise every key gets the
                // first value. "Thin,Thick" with keys "2000,2001" gives Thin/2000 and Thick/2001,
                // while "Thin" with the same keys gives Thin for both.
                var provision = provisions.Length == keys.Length ? provisions[idx] : provisions.First();

                diskDriveInfo.Add(new DiskDriveInfo
                {
                    DiskProvisioning = provision.Trim(),
                    DeviceKey = int.Parse(key.Trim())
                });
            }
        }
    }
}
