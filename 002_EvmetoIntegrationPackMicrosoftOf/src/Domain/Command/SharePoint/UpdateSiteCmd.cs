/*
 * Updates settings of a SharePoint site such as title, description, navigation flags, locale and
 * time zone. DoDesign loads the time zone names once into a static field and reads the locale
 * names from configuration on every pass. DoExecute records each optional input in an
 * UpdateSiteProperties built over the context, keyed by its site property name and type. It then
 * passes these properties with the site URL to UpdateSite and returns a NullPublisher.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint;
using static Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint.Display;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class UpdateSiteCmd : ActivityCommandSp
    {
        private static ICollection<string> _timeZones;

        protected override void DoDesign(IDesignContext ctx)
        {
            // This tests for null rather than an empty count, so even an empty list of time zones
            // is kept and never fetched again in this process.
            if (_timeZones == null)
            {
                _timeZones = ((IDesignContextSp)ctx).SpService.GetTimeZones();
            }
            // Unlike the time zones, the locales are not cached, so each design pass reads the
            // current configured locale names.
            var locales = ((IDesignContextSp)ctx).SpService.Config.LocaleOptions.GetLocaleNames();

            ctx.DesignInput("Site URL").AsString()
                .WithDefaultValue(((IDesignContextSp)ctx).SpService.Config.ResourceUrl);

            ctx.DesignInput("Description").AsString()
                .NotRequired();

            ctx.DesignInput("Quick Launch Enabled").AsBool()
                .WithBoolBrowser()
                .NotRequired();

            ctx.DesignInput("Syndication Enabled").AsBool()
                .WithBoolBrowser()
                .NotRequired();

            ctx.DesignInput("Title").AsString()
                .NotRequired();

            ctx.DesignInput("Tree View Enabled").AsBool()
                .WithBoolBrowser()
                .NotRequired();

            // The default is a fixed display name rather than one taken from the locales list.
            ctx.DesignInput("Locale").AsString()
                .WithListBrowser(locales).WithDefaultValue("English (United States)")
                .NotRequired();

            ctx.DesignInput("Time Zone").AsString()
                .WithListBrowser(_timeZones).WithDefaultValue(_timeZones.FirstOrDefault())
                .NotRequired();

            ctx.DesignInput("Is Multilingual").AsBool()
                .WithBoolBrowser()
                .NotRequired();
        }

        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Site URL", ctx);
        }

        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var url = ctx["Site URL"].AsString();
            // Each SetProperty call pairs a form label from DoDesign with a site property name and
            // type, for example "Locale" stored under LocaleId as a string. The label must match
            // DoDesign exactly.
            var props = new UpdateSiteProperties(ctx);

            props.SetProperty("Description", "Description", typeof(string));
            props.SetProperty("Is Multilingual", "IsMultilingual", typeof(bool));
            props.SetProperty("Quick Launch Enabled", "QuickLaunchEnabled", typeof(bool));
            props.SetProperty("Syndication Enabled", "SyndicationEnabled", typeof(bool));
            props.SetProperty("Title", "Title", typeof(string));
            props.SetProperty("Tree View Enabled", "TreeViewEnabled", typeof(bool));
            props.SetProperty("Locale", "LocaleId", typeof(string));
            props.SetProperty("Time Zone", "TimeZone", typeof(string));

            ((IExecuteContextSp)ctx).SpService.UpdateSite(url, props);

            return new NullPublisher();
        }
    }
}
