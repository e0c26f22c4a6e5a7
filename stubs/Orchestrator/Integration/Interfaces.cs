// Stand-in for the interfaces of the Orchestrator Integration Toolkit SDK: only the members the packs call.
// The host in stubs/Orchestrator/Host implements them.
using System;
using System.Collections;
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
        IActivityInput AddInput(string name);
        IActivityOutput AddOutput(string name);
        IActivityFilter AddFilter(string name);
        void AddCorellatedData(Type type);
    }

    public interface IActivityInput
    {
        IActivityInput PasswordProtect();
        IActivityInput NotRequired();
        IActivityInput WithListBrowser(IEnumerable options);
        IActivityInput WithListBrowser(params object[] options);
        IActivityInput WithEnumBrowser(Type enumType);
        IActivityInput WithDefaultValue(object defaultValue);
        IActivityInput WithFileBrowser();
        IActivityInput WithFolderBrowser();
        IActivityInput WithDateTimeBrowser();
        IActivityInput WithComputerBrowser();
        IActivityInput WithBooleanBrowser();
        IActivityInput WithRedesign();
    }

    public interface IActivityOutput
    {
        IActivityOutput AsNumber();
        IActivityOutput AsDateTime();
        IActivityOutput AsString();
        IActivityOutput WithDescription(string description);
        IActivityFilter WithFilter();
        IActivityFilter WithFilter(Relation relations);
    }

    public interface IActivityFilter
    {
        IActivityFilter WithDateTimeBrowser();
        IActivityFilter WithEnumBrowser(Type type);
        IActivityFilter WithListBrowser(IEnumerable items);
        IActivityFilter WithListBrowser(params object[] items);
        IActivityFilter WithBooleanBrowser();
        IActivityFilter WithFileBrowser();
        IActivityFilter WithFolderBrowser();
        IActivityFilter WithRelations(Relation relations);
    }

    public interface IRuntimeValue
    {
        T As<T>();
        object As(Type type);
        string AsString();
        bool AsBoolean();
        byte AsByte();
        sbyte AsSByte();
        short AsInt16();
        ushort AsUInt16();
        int AsInt32();
        uint AsUInt32();
        long AsInt64();
        ulong AsUInt64();
        float AsSingle();
        double AsDouble();
        decimal AsDecimal();
        DateTime AsDateTime();
    }

    public interface IInputCollection : IEnumerable<KeyValuePair<string, IRuntimeValue>>
    {
        IRuntimeValue this[string name] { get; }
        bool Contains(string name);
        IEnumerable<string> Names { get; }
    }

    public interface IFilterCriteria
    {
        string Name { get; }
        Relation Relation { get; }
        IRuntimeValue Value { get; }
        bool Matches(object value);
    }

    public interface IFilterCollection : IEnumerable<IFilterCriteria>
    {
        int Count { get; }
        bool Matches(string name, object value);
        bool Matches(object value);
    }

    public interface IActivityRequest
    {
        IInputCollection Inputs { get; }
        IFilterCollection Filters { get; }
    }

    public interface IRedesignRequest
    {
        IInputCollection RedesignInputs { get; }
        string ChangedPropertyName { get; }
    }

    public interface IActivityResponse
    {
        void Publish(string name, object value);
        void Publish(object data);
        void Publish(IDictionary values);
        int PublishRange(IEnumerable items);
        int PublishRange(string name, IEnumerable values);
        IActivityResponse WithFiltering();
        void LogInfoMessage(string message);
        void LogWarningMessage(string message);
        void LogErrorMessage(string message);
        void ReportInfoEvent(string summary, string details);
        void ReportWarningEvent(string summary, string details);
        void ReportErrorEvent(string summary, string details);
    }

    [Flags]
    public enum Relation
    {
        EqualTo = 2,
        NotEqualTo = 4,
        Contains = 8192,
        DoesNotContain = 16384,
        StartsWith = 2048,
        EndsWith = 4096,
        Matches = 512,
        DoesNotMatch = 1024,
        LessThan = 8,
        LessThanOrEqualTo = 16,
        GreaterThan = 32,
        GreaterThanOrEqualTo = 64,
        After = 128,
        Before = 256,
        DoesNotStartWith = 32768,
        DoesNotEndWith = 16777216,
        MatchesPattern = Matches,
        DoesNotMatchPattern = DoesNotMatch,
        DoesNotEqual = NotEqualTo,
        IsLessThan = LessThan,
        IsLessThanOrEqualTo = LessThanOrEqualTo,
        IsGreaterThan = GreaterThan,
        IsGreaterThanOrEqualTo = GreaterThanOrEqualTo,
        IsBefore = Before,
        IsAfter = After,
        Equals = EqualTo,
        DoesntEqual = NotEqualTo,
        Like = Contains,
        RegEx = Matches,
        Equal_To = EqualTo,
        Not_Equal = NotEqualTo,
        Less_Than = LessThan,
        Greater_Than = GreaterThan,
        Less_Than_or_Equal_To = LessThanOrEqualTo,
        Greater_Than_or_Equal_To = GreaterThanOrEqualTo,
        Not_Contain = DoesNotContain,
        Begins_With = StartsWith,
        NotEquals = NotEqualTo,
        NotContains = DoesNotContain,
        BeginsWith = StartsWith,
        GreaterThanOrEqual = GreaterThanOrEqualTo,
        LessThanOrEqual = LessThanOrEqualTo,
        Equal = EqualTo,
        NotEqual = NotEqualTo,
        MatchesRegEx = Matches,
        DoesNotMatchRegEx = DoesNotMatch,
        GreaterThanEqual = GreaterThanOrEqualTo,
        LesserThan = LessThan,
        LesserThanEqual = LessThanOrEqualTo,
        NotMatches = DoesNotMatch,
        StringEquals = EqualTo,
        GreaterOrEqual = GreaterThanOrEqualTo,
        LessOrEqual = LessThanOrEqualTo,
        Include = Contains,
        Exclude = DoesNotContain,
        // Another SDK naming: wildcard matches (-like), the comparisons offered on a list and on numbers.
        EqualsWildcard = Matches,
        NotEqualsWildcard = DoesNotMatch,
        EqualsWildcardLeft = EndsWith,
        EqualsWildcardRight = StartsWith,
        GreaterThanOrEquals = GreaterThanOrEqualTo,
        LessThanOrEquals = LessThanOrEqualTo,
        EqualsList = EqualTo | NotEqualTo,
        GreaterThanNumeric = EqualTo | NotEqualTo | LessThan | LessThanOrEqualTo | GreaterThan | GreaterThanOrEqualTo,
        // ServiceNow packs 036 and 037
        Changed = 65536,
        Empty = 131072,
        IsFalse = 262144,
        Increases = 524288,
        In = 1048576,
        EqualsTo = EqualTo,
        IsLike = Contains,
        IsNotLike = DoesNotContain,
        RegexMatch = Matches,
        NegatedRegexMatch = DoesNotMatch,
        IsLess = LessThanOrEqualTo,
        IsGreater = GreaterThanOrEqualTo,
        LessEquals = LessThanOrEqualTo,
        GreaterEquals = GreaterThanOrEqualTo,
        Until = LessThanOrEqualTo,
        Since = GreaterThanOrEqualTo,
        NotLike = DoesNotContain,
        RegExp = Matches,
        GreaterOrEqualTo = After,
        LessOrEqualTo = Before,
        // BMC Helix pack 048
        IsEqualTo = EqualTo,
        IsNotEqualTo = NotEqualTo,
        CaseSensitiveComparison = 2097152,
        IsIn = 4194304,
        IsNotIn = 8388608,
        None = 0,
        And = 1,
        Text = EqualTo | NotEqualTo | Contains | DoesNotContain | StartsWith | EndsWith
    }
}
