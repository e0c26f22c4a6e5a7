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
        /// <summary>
        /// The SDK's Relation defines far fewer names than this stub. Many of the names below reuse
        /// the value of another name, so turning a value back into a name can give any of its
        /// aliases.
        /// </summary>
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
        After = 256,
        Before = 128,
        DoesNotStartWith = 32768,
        DoesNotEndWith = -2147483648,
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
        // Sets of relations that pack 067 offers on an output filter under one name.
        EQUALTO = EqualTo | NotEqualTo,
        LIKE = EqualTo | NotEqualTo | Contains | DoesNotContain | StartsWith | EndsWith | Matches | DoesNotMatch,
        Any = LIKE | LessThan | LessThanOrEqualTo | GreaterThan | GreaterThanOrEqualTo | After | Before | DoesNotStartWith | DoesNotEndWith,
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
        // Atlassian Jira pack 009
        AfterTime = 16777216,
        BeforeTime = 33554432,
        IsAfterOrEqualsTo = 67108864,
        IsBeforeOrEqualsTo = 134217728,
        Is = 268435456,
        IsntNull = 536870912,
        IsRelation = Is,
        IsNotRelation = IsntNull,
        IsText = Is | IsntNull,
        IsTextRelation = Is | IsntNull | Contains | DoesNotContain,
        IsNumeric = Is | IsntNull | After | Before | IsAfterOrEqualsTo | IsBeforeOrEqualsTo,
        IsBetweenRelation = AfterTime | BeforeTime,
        // Runbook Management pack 070: a wildcard on the left or the right of the value
        LeftLike = EndsWith,
        RightLike = StartsWith,
        NotIn = IsNotIn,
        // BMC Enterprise Event Manager pack 059: the relation sets offered per slot type
        SUPPORTED_RELATIONS_STRING = EqualTo | NotEqualTo | Contains | DoesNotContain | Matches | DoesNotMatch,
        SUPPORTED_RELATIONS_STRINGLIST = Contains | DoesNotContain | Matches | DoesNotMatch,
        SUPPORTED_RELATIONS_NUMBER = EqualTo | NotEqualTo | LessThan | LessThanOrEqualTo | GreaterThan | GreaterThanOrEqualTo,
        SUPPORTED_RELATIONS_NUMBERLIST_ENUMLIST = Contains | DoesNotContain,
        SUPPORTED_RELATIONS_ENUMERATION = EqualTo | NotEqualTo,
        // Microsoft 365 pack 002: the text relations offered on a filter of many records
        Many = EqualTo | NotEqualTo | Contains | DoesNotContain | StartsWith | EndsWith,
        Greater = GreaterThan,
        GreaterOrEquals = GreaterThanOrEqualTo,
        Less = LessThan,
        LessOrEquals = LessThanOrEqualTo,
        ContainsRegExp = Matches,
        NotContainsRegExp = DoesNotMatch,
        // CA Spectrum pack 060
        HasSubstring = Contains,
        DoesNotHaveSubstring = DoesNotContain,
        HasPrefix = StartsWith,
        HasSuffix = EndsWith,
        GreaterThanEquals = GreaterThanOrEqualTo,
        LessThanEquals = LessThanOrEqualTo,
        EqualsIgnoreCase = 1073741824,
        // Azure DevOps pack 031: the date relations under their "occurred since" / "occurs by" names
        GreaterThanOrOccurredSince = After,
        LessThanOrOccursBy = Before,
        None = 0,
        And = 1,
        Text = EqualTo | NotEqualTo | Contains | DoesNotContain | StartsWith | EndsWith
    }
}
