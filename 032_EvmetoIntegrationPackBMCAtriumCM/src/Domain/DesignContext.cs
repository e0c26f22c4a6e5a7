/*
 * Builds an Orchestrator activity's design by adding inputs, filters and outputs to the designer,
 * mostly one per attribute of a Remedy class fetched through the Atrium client. The caller must
 * set NamespaceName and ClassName, usually through the chained WithNamespace and WithClass, before
 * calling the attribute-driven methods. If either is empty, those methods add nothing. Values
 * already entered for inputs are kept in a dictionary and offered as default values, so rebuilding
 * the design does not lose what the user typed.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Evmeto.IntegrationPack.Common.Data;
using Evmeto.IntegrationPack.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    public class DesignContext : IDesignContext
    {
        private readonly IAtriumClient _atriumClient;
        private readonly IActivityDesigner _designer;
        /// <summary>
        /// Keyed by input name. Looking up a missing name gives NullRuntimeValue.Instance, never
        /// null.
        /// </summary>
        private IDictionary<string, IRuntimeValue> _inputValues;

        public DesignContext(IAtriumClient atriumClient, IActivityDesigner designer, IDictionary<string, IRuntimeValue> inputs)
        {
            _atriumClient = atriumClient;
            _designer = designer;
            _inputValues = inputs;
        }

        public DesignContext(IAtriumClient atriumClient, IActivityDesigner designer) :
            this(atriumClient, designer, new Dictionary<string, IRuntimeValue>())
        {
        }

        public string NamespaceName { get; set; }
        public string ClassName { get; set; }

        public IInputDesignContext WithInput(string name)
        {
            var input = _designer.AddInput(name);
            input.WithDefaultValue(GetInputValue(name).AsString());
            // The child context gets the namespace but not the class name.
            return new InputDesignContext(_atriumClient, input) { NamespaceName = NamespaceName };
        }

        public IRuntimeValue GetInputValue(string name)
        {
            IRuntimeValue runtimeValue;
            return _inputValues.TryGetValue(name, out runtimeValue) ? runtimeValue : NullRuntimeValue.Instance;
        }

        public IActivityOutput WithOutput(string name)
        {
            return _designer.AddOutput(name);
        }

        public IDesignContext WithNamespace(string namespaceName)
        {
            NamespaceName = namespaceName;
            return this;
        }

        public IDesignContext WithClass(string className)
        {
            ClassName = className;
            return this;
        }

        /// <summary>
        /// Only the WhereMutable subset gets inputs. An input is left required only when its entry
        /// mode is not Optional and it has no default value, because Remedy can supply a default
        /// itself.
        /// </summary>
        public IDesignContext WithInputsForNewInstance()
        {
            foreach (var attributeInfo in GetAttributes().WhereMutable())
            {
                var input = WithAttributeInput(attributeInfo);
                if (attributeInfo.EntryMode == EntryMode.Optional || attributeInfo.DefaultValue != RemedyValue.Null)
                {
                    input.WithOptional();
                }
            }

            return this;
        }

        /// <summary>
        /// For updates, every mutable attribute is optional, since unset inputs are simply not
        /// written.
        /// </summary>
        public IDesignContext WithInputsForUpdateInstance()
        {
            foreach (var attributeInfo in GetAttributes().WhereMutable())
            {
                WithAttributeInput(attributeInfo).WithOptional();
            }

            return this;
        }

        /// <summary>
        /// Filters and outputs cover all attributes, not just the mutable ones.
        /// </summary>
        public IDesignContext WithClassFilters()
        {
            foreach (var attributeInfo in GetAttributes())
            {
                var filter = _designer.AddFilter(attributeInfo.Name);
                filter.WithDataType(attributeInfo.DataType);
                filter.WithLimits(attributeInfo.Limits);
            }

            return this;
        }

        public IDesignContext WithClassOutputs()
        {
            foreach (var attributeInfo in GetAttributes())
            {
                _designer.AddOutput(attributeInfo.Name).WithDataType(attributeInfo.DataType);
            }

            return this;
        }

        /// <summary>
        /// Queries the Atrium client again on every call; nothing is cached between the With
        /// methods.
        /// </summary>
        private IEnumerable<AttributeInfo> GetAttributes()
        {
            if (string.IsNullOrEmpty(NamespaceName) || string.IsNullOrEmpty(ClassName))
            {
                return new AttributeInfo[0];
            }

            var remedyClass = new ClassInfo(NamespaceName, ClassName);
            return _atriumClient.GetAttributeList(remedyClass);
        }

        public IInputDesignContext WithAttributeInput(AttributeInfo attributeInfo)
        {
            var input = _designer.AddInput(attributeInfo.Name);
            var value = GetInputValue(attributeInfo.Name);

            // A previously entered value takes priority over the attribute's own default.
            var defaultValue = value.IsNullOrEmpty() 
                ? GetDefaultValue(attributeInfo) 
                : value.AsString();

            input.WithDefaultValue(defaultValue);
            input.WithDataType(attributeInfo.DataType);
            input.WithLimits(attributeInfo.Limits);

            return new InputDesignContext(_atriumClient, input) {NamespaceName = NamespaceName};
        }

        /// <summary>
        /// Returns an empty string when there is no default, the label for an enum default, and the
        /// raw stored value for any other type.
        /// </summary>
        private static object GetDefaultValue(AttributeInfo attributeInfo)
        {
            if (attributeInfo.DefaultValue == RemedyValue.Null)
            {
                return string.Empty;
            }

            if (attributeInfo.DataType == RemedyDataType.Enum)
            {
                // Unboxes the stored default as uint, so an enum default must be held as a boxed
                // uint. The label then comes from the EnumLimit by that index.
                return ((EnumLimit)attributeInfo.Limits).ToString((uint)attributeInfo.DefaultValue.Value);
            }

            return attributeInfo.DefaultValue.Value;
        }

        /// <summary>
        /// Adds a single filter the same way one step of WithClassFilters does.
        /// </summary>
        public IActivityFilter WithFilter(AttributeInfo attribute)
        {
            var input = _designer.AddFilter(attribute.Name);
            input.WithDataType(attribute.DataType);
            input.WithLimits(attribute.Limits);
            return input;
        }

        public IActivityOutput WithOutput(AttributeInfo attribute)
        {
            var output = _designer.AddOutput(attribute.Name);
            output.WithDataType(attribute.DataType);
            return output;
        }
    }
}
