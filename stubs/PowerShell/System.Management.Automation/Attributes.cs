// Stand-in for Windows PowerShell's cmdlet and parameter attributes; the host binds parameters by them.
using System.Collections;
using System.Linq;

namespace System.Management.Automation
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CmdletAttribute : Attribute
    {
        public CmdletAttribute(string verbName, string nounName)
        {
            VerbName = verbName;
            NounName = nounName;
        }

        public string VerbName { get; }
        public string NounName { get; }
        public string DefaultParameterSetName { get; set; }
        public bool SupportsShouldProcess { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class ParameterAttribute : Attribute
    {
        public const string AllParameterSets = "__AllParameterSets";
        public string ParameterSetName { get; set; } = AllParameterSets;
        public bool Mandatory { get; set; }
        public int Position { get; set; } = int.MinValue;
        public bool ValueFromPipeline { get; set; }
        public bool ValueFromPipelineByPropertyName { get; set; }
        public string HelpMessage { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class OutputTypeAttribute : Attribute
    {
        public OutputTypeAttribute(params Type[] type) { Type = type.Select(t => new PSTypeName(t)).ToArray(); }
        public OutputTypeAttribute(params string[] type) { Type = type.Select(t => new PSTypeName(t)).ToArray(); }
        public PSTypeName[] Type { get; }
        public string[] ParameterSetName { get; set; }
    }

    /// <summary>A type named by an OutputType attribute.</summary>
    public class PSTypeName
    {
        public PSTypeName(Type type) { Type = type; Name = type.FullName; }
        public PSTypeName(string name) { Name = name; }
        public string Name { get; }
        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class AliasAttribute : Attribute
    {
        public AliasAttribute(params string[] aliasNames) { AliasNames = aliasNames; }
        public string[] AliasNames { get; }
    }

    /// <summary>A check the host runs on a parameter's value when it binds it.</summary>
    public abstract class ValidateArgumentsAttribute : Attribute
    {
        public abstract void Validate(string parameterName, object value);
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateNotNullAttribute : ValidateArgumentsAttribute
    {
        public override void Validate(string parameterName, object value)
        {
            if (value == null) throw new ParameterBindingException($"Cannot validate argument on parameter '{parameterName}'. The argument is null.");
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateNotNullOrEmptyAttribute : ValidateArgumentsAttribute
    {
        public override void Validate(string parameterName, object value)
        {
            // This stub checks only the value itself, unlike PowerShell, which also rejects a
            // collection that holds a null or empty-string element.
            if (value == null || value as string == string.Empty || (value is ICollection c && c.Count == 0))
                throw new ParameterBindingException($"Cannot validate argument on parameter '{parameterName}'. The argument is null or empty.");
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateRangeAttribute : ValidateArgumentsAttribute
    {
        public ValidateRangeAttribute(object minRange, object maxRange)
        {
            MinRange = minRange;
            MaxRange = maxRange;
        }

        public object MinRange { get; }
        public object MaxRange { get; }

        /// <summary>Checks a number, or each element of an array, against the bounds.</summary>
        public override void Validate(string parameterName, object value)
        {
            foreach (var element in value is IEnumerable many && !(value is string) ? many.Cast<object>() : new[] { value })
            {
                var number = Convert.ToDecimal(element);
                if (number < Convert.ToDecimal(MinRange) || number > Convert.ToDecimal(MaxRange))
                    throw new ParameterBindingException($"Cannot validate argument on parameter '{parameterName}'. The argument {element} is not in the range {MinRange} to {MaxRange}.");
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValidateSetAttribute : ValidateArgumentsAttribute
    {
        public ValidateSetAttribute(params string[] validValues) { ValidValues = validValues; }
        public string[] ValidValues { get; }
        public bool IgnoreCase { get; set; } = true;

        /// <summary>Checks a value, or each element of an array, against the set.</summary>
        public override void Validate(string parameterName, object value)
        {
            foreach (var element in value is IEnumerable many && !(value is string) ? many.Cast<object>() : new[] { value })
            {
                if (element != null && !ValidValues.Contains(element.ToString(), IgnoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal))
                    throw new ParameterBindingException($"Cannot validate argument on parameter '{parameterName}'. The argument \"{element}\" does not belong to the set \"{string.Join(",", ValidValues)}\".");
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AllowNullAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AllowEmptyStringAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AllowEmptyCollectionAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class CredentialAttribute : Attribute { }

    /// <summary>A switch: present or not.</summary>
    public struct SwitchParameter
    {
        private readonly bool isPresent;

        public SwitchParameter(bool isPresent) { this.isPresent = isPresent; }

        public bool IsPresent => isPresent;
        public static SwitchParameter Present => new SwitchParameter(true);
        public bool ToBool() => isPresent;
        public static implicit operator bool(SwitchParameter switchParameter) => switchParameter.isPresent;
        public static implicit operator SwitchParameter(bool value) => new SwitchParameter(value);
        public override string ToString() => isPresent.ToString();
    }

    public static class VerbsCommon
    {
        public const string Add = "Add";
        public const string Get = "Get";
        public const string New = "New";
        public const string Remove = "Remove";
        public const string Set = "Set";
        public const string Clear = "Clear";
        public const string Copy = "Copy";
        public const string Find = "Find";
        public const string Move = "Move";
        public const string Rename = "Rename";
        public const string Search = "Search";
        public const string Close = "Close";
        public const string Open = "Open";
        public const string Select = "Select";
    }

    public static class VerbsLifecycle
    {
        public const string Invoke = "Invoke";
        public const string Start = "Start";
        public const string Stop = "Stop";
        public const string Restart = "Restart";
        public const string Resume = "Resume";
        public const string Suspend = "Suspend";
        public const string Approve = "Approve";
        public const string Deny = "Deny";
        public const string Complete = "Complete";
        public const string Enable = "Enable";
        public const string Disable = "Disable";
    }

    public static class VerbsData
    {
        public const string Convert = "Convert";
        public const string ConvertTo = "ConvertTo";
        public const string ConvertFrom = "ConvertFrom";
        public const string Import = "Import";
        public const string Export = "Export";
        public const string Update = "Update";
    }

    public static class VerbsCommunications
    {
        public const string Send = "Send";
        public const string Receive = "Receive";
        public const string Read = "Read";
        public const string Write = "Write";
    }
}
