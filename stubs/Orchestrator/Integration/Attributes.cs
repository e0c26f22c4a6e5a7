// Stand-in for the attributes of the Orchestrator Integration Toolkit SDK: only the members the packs use.
using System;

namespace Microsoft.SystemCenter.Orchestrator.Integration
{
    /// <summary>Marks a class as an activity of a pack, by the name the designer shows.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public ActivityAttribute() { }
        public ActivityAttribute(string name) { Name = name; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool ShowFilters { get; set; } = true;
        public bool ShowInputs { get; set; } = true;
    }

    /// <summary>Marks a class whose attributed properties make up a configuration or published data.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityDataAttribute : Attribute
    {
        public ActivityDataAttribute() { }
        public ActivityDataAttribute(string name) { Name = name; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>Marks the property that the host fills with the pack's configuration.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ActivityConfigurationAttribute : Attribute { }

    /// <summary>Marks the method a declarative activity runs.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ActivityMethodAttribute : Attribute { }

    /// <summary>Marks a declarative activity as a monitor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityMonitorAttribute : Attribute { }

    /// <summary>Declares an input of a declarative activity or a field of a configuration.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ActivityInputAttribute : Attribute
    {
        public ActivityInputAttribute() { }
        public ActivityInputAttribute(string name) { Name = name; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Optional { get; set; }
        public bool PasswordProtected { get; set; }
        public object Default { get; set; }
        /// <summary>The choices of a list browser, separated by commas.</summary>
        public string Options { get; set; }
    }

    /// <summary>Declares published data.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ActivityOutputAttribute : Attribute
    {
        public ActivityOutputAttribute() { }
        public ActivityOutputAttribute(string outputName) { Name = outputName; }
        public ActivityOutputAttribute(string outputName, string description) { Name = outputName; Description = description; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>Declares a filter on published data.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ActivityFilterAttribute : Attribute
    {
        public ActivityFilterAttribute() { }
        public ActivityFilterAttribute(string name) { Name = name; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Relation Relations { get; set; }
        /// <summary>The choices of a list browser, separated by commas.</summary>
        public string Options { get; set; }
    }
}
