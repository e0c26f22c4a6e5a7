/*
 * Reads guest information for one VM and publishes it as a flat set of named outputs. DoExecute
 * fetches an IVsphereGuestInfo from the object domain. ToDictionary maps each property to an
 * output name declared in DoDesign, and a DictionaryPublisher emits the result. The guest's IP
 * address list is split into comma-joined IPv4 and IPv6 strings by parsing each entry and grouping
 * it by address family.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Context;
using Evmeto.IntegrationPack.Vmware.Vsphere.Publisher;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Command
{
    public class GetVmGuestInfoCmd : ActivityCmdBase
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("VM (MOR)").AsString();

            ctx.DesignOutput("App Heartbeat Status").AsString();
            ctx.DesignOutput("Guest Family").AsString();
            ctx.DesignOutput("Guest Full Name").AsString();
            ctx.DesignOutput("Guest ID").AsString();
            ctx.DesignOutput("Guest Kernel Crashed").AsString();
            ctx.DesignOutput("Guest Operations Ready").AsString();
            ctx.DesignOutput("Guest State").AsString();
            ctx.DesignOutput("Guest State Change Supported").AsString();
            ctx.DesignOutput("Host Name").AsString();
            ctx.DesignOutput("Interactive Guest Operations Ready").AsString();
            ctx.DesignOutput("IP Address").AsString();
            ctx.DesignOutput("IPv4 Address").AsString();
            ctx.DesignOutput("IPv6 Address").AsString();
            ctx.DesignOutput("Tools Running Status").AsString();
            ctx.DesignOutput("Tools Version").AsString();
            ctx.DesignOutput("Tools Version Status").AsString();
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var vmMor = ctx["VM (MOR)"].AsString();
            var guestInfo = ctx.VsphereObjectDomain.GetVmGuestInfo(vmMor);
            var dict = ToDictionary(guestInfo);
            return new DictionaryPublisher<object>(dict);
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("VM (MOR)", ctx);
        }

        private static Dictionary<string, object> ToDictionary(IVsphereGuestInfo guestInfo)
        {
            // The keys repeat the output names declared in DoDesign, so a rename has to be made in
            // both places.
            return new Dictionary<string, object>
            {
                {"App Heartbeat Status", guestInfo.AppHeartbeatStatus},
                {"Guest Family", guestInfo.GuestFamily},
                {"Guest Full Name", guestInfo.GuestFullName},
                {"Guest ID", guestInfo.GuestId},
                {"Guest Kernel Crashed", guestInfo.GuestKernelCrashed},
                {"Guest Operations Ready", guestInfo.GuestOperationsReady},
                {"Guest State", guestInfo.GuestState},
                {"Guest State Change Supported", guestInfo.GuestStateChangeSupported},
                {"Host Name", guestInfo.HostName},
                {"Interactive Guest Operations Ready", guestInfo.InteractiveGuestOperationsReady},
                {"IP Address", guestInfo.IpAddress},
                {"IPv4 Address", GetIpV4(guestInfo.IpAddressList)},
                {"IPv6 Address", GetIpV6(guestInfo.IpAddressList)},
                {"Tools Running Status", guestInfo.ToolsRunningStatus},
                {"Tools Version", guestInfo.ToolsVersion},
                {"Tools Version Status", guestInfo.ToolsVersionStatus}
            };
        }

        private static string GetIpV4(IList<string> ipAddressList)
        {
            var correct = ipAddressList.Where(IsIPv4);
            return string.Join(",", correct);
        }
        /// <summary>
        /// Works the same way as GetIpV4 but keeps IPv6 entries; the example list above yields
        /// "fe80::1".
        /// </summary>
        private static string GetIpV6(IList<string> ipAddressList)
        {
            var correct = ipAddressList.Where(IsIPv6);
            return string.Join(",", correct);
        }

        private static bool IsIPv4(string ip)
        {
            return IpAddressFamily(ip) == AddressFamily.InterNetwork;
        }

        private static bool IsIPv6(string ip)
        {
            return IpAddressFamily(ip) == AddressFamily.InterNetworkV6;
        }

        /// <summary>
        /// Classifies one entry by address family without throwing. Entries caught by the
        /// IsNullOrEmpty check, and strings that IPAddress.Parse rejects, both map to Unknown.
        /// Neither IsIPv4 nor IsIPv6 accepts Unknown, so such entries are dropped from both
        /// outputs.
        /// </summary>
        private static AddressFamily IpAddressFamily(string ip)
        {
            if (ip.IsNullOrEmpty())
                return AddressFamily.Unknown;

            try
            {
                // Parse throws FormatException for text that is not an address; the catch turns
                // that into Unknown instead of failing the activity.
                return IPAddress.Parse(ip).AddressFamily;
            }
            catch (Exception)
            {
                return AddressFamily.Unknown;
            }
        }
    }
}
