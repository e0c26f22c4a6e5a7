/*
 * Creates a SharePoint site under a parent URL, and defines a small publisher that returns one
 * named string. DoDesign builds the inputs and keeps web template lists per language in a static
 * dictionary that every instance shares. DoExecute reads the inputs back, turns the language name
 * into an LCID and the chosen template label into its bare name, then passes both to the service's
 * CreateSite. The value CreateSite returns is published as the single output Site URL.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Office365.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Domain.Command.SharePoint
{
    public class AddSiteCmd : ActivityCommandSp
    {
        protected override void DoDesign(IDesignContext ctx)
        {
            ctx.DesignInput("Parent Site URL").AsString().WithDefaultValue(((IDesignContextSp)ctx).SpService.Config.ResourceUrl);
            ctx.DesignInput("URL Name").AsString();
            ctx.DesignInput("Title").AsString();

            var languages = ((IDesignContextSp)ctx).SpService.Config.LanguageOptions.GetLanguageNames();

            // Marked for redesign so that when Language changes, the Web Template list below is
            // rebuilt for that language.
            ctx.DesignInput("Language").AsString().WithListBrowser(languages).WithDefaultValue("English").WithRedesign();

            // Before the user sets Language the input is absent, so English is used to pick the
            // template list.
            var language = ctx.ContainsInput("Language") ? ctx["Language"].AsString() : "English";

            // Templates are fetched from the service only the first time a language is seen; later
            // designs reuse the cached list for that language.
            if (!WebTemplates.ContainsKey(language))
            {
                WebTemplates[language] = ((IDesignContextSp)ctx).SpService.GetWebTemplates(language);
            }


            // The default is the first template in the list, or null when the service returned
            // none.
            ctx.DesignInput("Web Template").AsString().WithListBrowser(WebTemplates[language]).WithDefaultValue(WebTemplates[language].FirstOrDefault());
            ctx.DesignInput("Description").AsString().NotRequired();
            ctx.DesignInput("Use Same Permissions As Parent Site").AsBool().WithBoolBrowser().NotRequired().WithDefaultValue(true);

            ctx.DesignOutput("Site URL").AsString();
        }


        protected override IPublisher DoExecute(IExecuteContext ctx)
        {
            var parentUrl = ctx["Parent Site URL"].AsString();

            var props = new CreateSiteProperties
            {
                UrlName = ctx["URL Name"].AsString(),
                Title = ctx["Title"].AsString(),
                Description = ctx["Description"].AsString(),
                UseSamePermissionsAsParentSite = ctx["Use Same Permissions As Parent Site"].AsBoolean(),
                Language = ((IExecuteContextSp)ctx).SpService.Config.LanguageOptions.LcidFrom(ctx["Language"].AsString()),
                WebTemplate = GetWebTemplateName(ctx["Web Template"].AsString())
            };

            var newSite = ((IExecuteContextSp)ctx).SpService.CreateSite(parentUrl, props);

            return new StringValuePublisher("Site URL", newSite);
        }

        /// <summary>
        /// Reduces a display label to the text inside its last pair of parentheses. For example,
        /// "Team Site (ABC)" gives start 10 and end 14, and Substring(11, 3) returns "ABC". A label
        /// with no '(' or no ')' is returned unchanged.
        /// </summary>
        private static string GetWebTemplateName(string template)
        {
            var start = template.LastIndexOf("(", System.StringComparison.InvariantCulture);
            var end = template.LastIndexOf(")", System.StringComparison.InvariantCulture);

            if (start == -1 || end == -1)
            {
                return template;
            }

            return template.Substring(start + 1, end - start - 1);
        }


        protected override void Validate(IExecuteContext ctx)
        {
            ValidateRequiredInput("Parent Site URL", ctx);
            ValidateRequiredInput("URL Name", ctx);
            ValidateRequiredInput("Title", ctx);
        }

        private static readonly Dictionary<string, ICollection<string>> WebTemplates = new Dictionary<string, ICollection<string>>();
    }

    /// <summary>
    /// Publishes exactly one value, under the name given to the constructor.
    /// </summary>
    public class StringValuePublisher : IPublisher
    {
        private readonly string _value;
        private readonly string _name;

        public StringValuePublisher(string name, string value)
        {
            _name = name;
            _value = value;
        }

        public void Publish(IActivityResponse activityResponse)
        {
            activityResponse.Publish(_name, _value);
        }
    }
}
