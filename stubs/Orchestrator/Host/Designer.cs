// Stand-in for the Orchestrator designer: records the inputs, outputs and filters an activity designs.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Orchestrator.Host
{
    public class DesignedInput : IActivityInputBuilder
    {
        public string Name { get; set; }
        public object Default { get; set; }
        public string Browser { get; set; }
        public List<string> Options { get; } = new List<string>();
        public bool Redesign { get; set; }
        public bool Optional { get; set; }

        public IActivityInputBuilder WithDefaultValue(object value) { Default = value; return this; }
        public IActivityInputBuilder WithBooleanBrowser() { Browser = "boolean"; return this; }
        public IActivityInputBuilder WithListBrowser(params object[] options)
        {
            Browser = "list";
            Options.AddRange(Flatten(options));
            return this;
        }
        public IActivityInputBuilder WithFileBrowser() { Browser = "file"; return this; }
        public IActivityInputBuilder WithRedesign() { Redesign = true; return this; }
        public IActivityInputBuilder NotRequired() { Optional = true; return this; }

        internal static IEnumerable<string> Flatten(IEnumerable<object> options) =>
            options.SelectMany(o => o is System.Collections.IEnumerable many && !(o is string) ? many.Cast<object>() : new[] { o })
                   .Select(o => Convert.ToString(o));

        public override string ToString() =>
            $"input  {Name}{(Optional ? " (optional)" : "")}{(Browser != null ? $" [{Browser}{(Options.Any() ? ": " + string.Join(", ", Options) : "")}]" : "")}{(Default != null ? $" = {Default}" : "")}{(Redesign ? " (redesign)" : "")}";
    }

    public class DesignedOutput : IActivityOutputBuilder
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; } = "string";
        public bool Filter { get; set; }

        public IActivityOutputBuilder WithDescription(string description) { Description = description; return this; }
        public IActivityOutputBuilder AsString() { Type = "string"; return this; }
        public IActivityOutputBuilder AsNumber() { Type = "number"; return this; }
        public IActivityOutputBuilder AsDateTime() { Type = "datetime"; return this; }
        public IActivityOutputBuilder WithFilter() { Filter = true; return this; }

        public override string ToString() => $"output {Name} ({Type}){(Description != null ? " - " + Description : "")}";
    }

    public class DesignedFilter : IActivityFilterBuilder
    {
        public string Name { get; set; }
        public Relation Relations { get; set; }
        public List<string> Options { get; } = new List<string>();

        public IActivityFilterBuilder WithDefaultRelation(Relation relation) { Relations |= relation; return this; }
        public IActivityFilterBuilder WithListBrowser(params object[] options) { Options.AddRange(DesignedInput.Flatten(options)); return this; }

        public override string ToString() => $"filter {Name}{(Relations != 0 ? $" [{Relations}]" : "")}{(Options.Any() ? " options: " + string.Join(", ", Options) : "")}";
    }

    public class ActivityDesigner : IActivityDesigner
    {
        public List<DesignedInput> Inputs { get; } = new List<DesignedInput>();
        public List<DesignedOutput> Outputs { get; } = new List<DesignedOutput>();
        public List<DesignedFilter> Filters { get; } = new List<DesignedFilter>();
        public List<Type> CorrelatedData { get; } = new List<Type>();

        public IActivityInputBuilder AddInput(string name)
        {
            var input = new DesignedInput { Name = name };
            Inputs.Add(input);
            return input;
        }

        public IActivityOutputBuilder AddOutput(string name)
        {
            var output = new DesignedOutput { Name = name };
            Outputs.Add(output);
            return output;
        }

        public IActivityFilterBuilder AddFilter(string name)
        {
            var filter = new DesignedFilter { Name = name };
            Filters.Add(filter);
            return filter;
        }

        /// <summary>Adds the outputs and filters declared on an [ActivityData] type's properties.</summary>
        public void AddCorellatedData(Type type)
        {
            CorrelatedData.Add(type);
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
