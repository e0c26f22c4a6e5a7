// Stand-in for the Orchestrator designer: records the inputs, outputs and filters an activity designs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Orchestrator.Host
{
    public class DesignedInput : IActivityInput
    {
        public string Name { get; set; }
        public object Default { get; set; }
        public string Browser { get; set; }
        public List<string> Options { get; } = new List<string>();
        public bool Redesign { get; set; }
        public bool Optional { get; set; }
        public bool Password { get; set; }

        public IActivityInput PasswordProtect() { Password = true; return this; }
        public IActivityInput NotRequired() { Optional = true; return this; }
        public IActivityInput WithListBrowser(IEnumerable options) => WithListBrowser(options.Cast<object>().ToArray());
        public IActivityInput WithListBrowser(params object[] options)
        {
            Browser = "list";
            Options.AddRange(Flatten(options));
            return this;
        }
        public IActivityInput WithEnumBrowser(Type enumType) => WithListBrowser(Enum.GetNames(enumType));
        public IActivityInput WithDefaultValue(object defaultValue) { Default = defaultValue; return this; }
        public IActivityInput WithFileBrowser() { Browser = "file"; return this; }
        public IActivityInput WithFolderBrowser() { Browser = "folder"; return this; }
        public IActivityInput WithDateTimeBrowser() { Browser = "datetime"; return this; }
        public IActivityInput WithComputerBrowser() { Browser = "computer"; return this; }
        public IActivityInput WithBooleanBrowser() { Browser = "boolean"; return this; }
        public IActivityInput WithRedesign() { Redesign = true; return this; }

        internal static IEnumerable<string> Flatten(IEnumerable<object> options) =>
            options.SelectMany(o => o is IEnumerable many && !(o is string) ? many.Cast<object>() : new[] { o })
                   .Select(o => Convert.ToString(o));

        public override string ToString() =>
            $"input  {Name}{(Optional ? " (optional)" : "")}{(Password ? " (password)" : "")}{(Browser != null ? $" [{Browser}{(Options.Any() ? ": " + string.Join(", ", Options) : "")}]" : "")}{(Default != null ? $" = {Default}" : "")}{(Redesign ? " (redesign)" : "")}";
    }

    public class DesignedOutput : IActivityOutput
    {
        private readonly ActivityDesigner designer;

        public DesignedOutput(ActivityDesigner designer) { this.designer = designer; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; } = "string";

        public IActivityOutput AsNumber() { Type = "number"; return this; }
        public IActivityOutput AsDateTime() { Type = "datetime"; return this; }
        public IActivityOutput AsString() { Type = "string"; return this; }
        public IActivityOutput WithDescription(string description) { Description = description; return this; }
        public IActivityFilter WithFilter() => designer.AddFilter(Name);
        public IActivityFilter WithFilter(Relation relations) => designer.AddFilter(Name).WithRelations(relations);

        public override string ToString() => $"output {Name} ({Type}){(Description != null ? " - " + Description : "")}";
    }

    public class DesignedFilter : IActivityFilter
    {
        public string Name { get; set; }
        public Relation Relations { get; set; }
        public string Browser { get; set; }
        public List<string> Options { get; } = new List<string>();

        public IActivityFilter WithDateTimeBrowser() { Browser = "datetime"; return this; }
        public IActivityFilter WithEnumBrowser(Type type) => WithListBrowser(Enum.GetNames(type));
        public IActivityFilter WithListBrowser(IEnumerable items) => WithListBrowser(items.Cast<object>().ToArray());
        public IActivityFilter WithListBrowser(params object[] items) { Browser = "list"; Options.AddRange(DesignedInput.Flatten(items)); return this; }
        public IActivityFilter WithBooleanBrowser() { Browser = "boolean"; return this; }
        public IActivityFilter WithFileBrowser() { Browser = "file"; return this; }
        public IActivityFilter WithFolderBrowser() { Browser = "folder"; return this; }
        public IActivityFilter WithRelations(Relation relations) { Relations = relations; return this; }

        // The relations as the SDK declares them, the first name of each single value, since packs spell some
        // relations under other names of the same value.
        static readonly FieldInfo[] Declared = typeof(Relation).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => { var v = unchecked((uint)Convert.ToInt32(f.GetValue(null))); return v != 0 && (v & (v - 1)) == 0; })
            .GroupBy(f => f.GetValue(null)).Select(g => g.First()).ToArray();

        static string Names(Relation relations) =>
            string.Join(", ", Declared.Where(f => (relations & (Relation)f.GetValue(null)) != 0).Select(f => f.Name));

        public override string ToString() =>
            $"filter {Name}{(Relations != 0 ? $" [{Names(Relations)}]" : "")}{(Browser != null ? $" [{Browser}{(Options.Any() ? ": " + string.Join(", ", Options) : "")}]" : "")}";
    }

    public class ActivityDesigner : IActivityDesigner
    {
        public List<DesignedInput> Inputs { get; } = new List<DesignedInput>();
        public List<DesignedOutput> Outputs { get; } = new List<DesignedOutput>();
        public List<DesignedFilter> Filters { get; } = new List<DesignedFilter>();

        public IActivityInput AddInput(string name)
        {
            var input = new DesignedInput { Name = name };
            Inputs.Add(input);
            return input;
        }

        public IActivityOutput AddOutput(string name)
        {
            var output = new DesignedOutput(this) { Name = name };
            Outputs.Add(output);
            return output;
        }

        public IActivityFilter AddFilter(string name)
        {
            var filter = new DesignedFilter { Name = name };
            Filters.Add(filter);
            return filter;
        }

        /// <summary>Adds the outputs and filters declared on an [ActivityData] type's properties.</summary>
        public void AddCorellatedData(Type type)
        {
            foreach (var property in type.GetProperties())
            {
                foreach (var output in property.GetCustomAttributes(typeof(ActivityOutputAttribute), true).Cast<ActivityOutputAttribute>())
                    AddOutput(output.Name ?? property.Name).WithDescription(output.Description);
                foreach (var filter in property.GetCustomAttributes(typeof(ActivityFilterAttribute), true).Cast<ActivityFilterAttribute>())
                {
                    var designed = (DesignedFilter)AddFilter(filter.Name ?? property.Name);
                    designed.Relations = filter.Relations;
                    if (filter.Options != null) designed.Options.AddRange(filter.Options.Split(','));
                }
            }
        }

        public IEnumerable<string> Lines() =>
            Inputs.Select(i => i.ToString()).Concat(Filters.Select(f => f.ToString())).Concat(Outputs.Select(o => o.ToString()));
    }
}
