// Stand-in for the interfaces of the Orchestrator Integration Toolkit SDK: only the members the packs call.
// The host in stubs/Orchestrator/Host implements them.
using System;
using System.Collections.Generic;

namespace Microsoft.SystemCenter.Orchestrator.Integration
{
    public interface IActivity
    {
        void Design(IActivityDesigner designer);
        void Execute(IActivityRequest request, IActivityResponse response);
    }

    public interface IActivityWithRedesign : IActivity
    {
        void Redesign(IActivityDesigner designer, IRedesignRequest request);
    }

    public interface IActivityDesigner
    {
        IActivityInputBuilder AddInput(string name);
        IActivityOutputBuilder AddOutput(string name);
        IActivityFilterBuilder AddFilter(string name);
        void AddCorellatedData(Type type);
    }

    public interface IActivityInputBuilder
    {
        IActivityInputBuilder WithDefaultValue(object value);
        IActivityInputBuilder WithBooleanBrowser();
        IActivityInputBuilder WithListBrowser(params object[] options);
        IActivityInputBuilder WithFileBrowser();
        IActivityInputBuilder WithRedesign();
        IActivityInputBuilder NotRequired();
    }

    public interface IActivityOutputBuilder
    {
        IActivityOutputBuilder WithDescription(string description);
        IActivityOutputBuilder AsString();
        IActivityOutputBuilder AsNumber();
        IActivityOutputBuilder AsDateTime();
        IActivityOutputBuilder WithFilter();
    }

    public interface IActivityFilterBuilder
    {
        IActivityFilterBuilder WithDefaultRelation(Relation relation);
        IActivityFilterBuilder WithListBrowser(params object[] options);
    }

    public interface IRuntimeValue
    {
        string Name { get; }
        T As<T>();
        object As(Type type);
        string AsString();
        int AsInt32();
        bool AsBoolean();
        DateTime AsDateTime();
    }

    public interface IInputCollection : IEnumerable<IRuntimeValue>
    {
        IRuntimeValue this[string name] { get; }
        bool Contains(string name);
    }

    public interface IFilterCriteria
    {
        string Name { get; }
        Relation Relation { get; }
        IRuntimeValue Value { get; }
    }

    public interface IFilterCollection : IEnumerable<IFilterCriteria>
    {
        bool Contains(string name);
    }

    public interface IActivityRequest
    {
        IInputCollection Inputs { get; }
        IFilterCollection Filters { get; }
    }

    public interface IRedesignRequest
    {
        IInputCollection RedesignInputs { get; }
    }

    public interface IActivityResponse
    {
        void Publish(string name, object value);
        void Publish(object data);
        void PublishRange(System.Collections.IEnumerable items);
        IActivityResponse WithFiltering();
    }

    [Flags]
    public enum Relation
    {
        EqualTo = 1,
        NotEqualTo = 2,
        Contains = 4,
        DoesNotContain = 8,
        StartsWith = 16,
        EndsWith = 32,
        Matches = 64,
        DoesNotMatch = 128,
        LessThan = 256,
        LessThanOrEqualTo = 512,
        GreaterThan = 1024,
        GreaterThanOrEqualTo = 2048,
        After = 4096,
        Before = 8192
    }
}
