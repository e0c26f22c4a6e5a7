/*
 * Base for activity designers that wrap an IDesignContext. Most calls are forwarded to the
 * context, while inputs and outputs are built by reflecting over CommandType, a type resolved from
 * the activity name at construction. DesignUsingParameterSet first adds the output type from the
 * command's OutputType attribute. It then adds one parameter per public instance property bound to
 * the chosen set or to all sets. Builders are kept in _parameters by id, so UpdateParameter only
 * succeeds for ids added earlier through AddParameter or AddDynamicParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using Evmeto.Atlassian.Jira.Core.Internal;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using EnsureThat;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public abstract class ActivityDesignerBase : DiscoverableBase, IActivityDesigner, IDesignContext, IDisposable
    {
        private readonly IDesignContext _context;
        /// <summary>
        /// Every parameter added through AddParameter is recorded here by id, and UpdateParameter
        /// reads it back through Parameters.
        /// </summary>
        private readonly Dictionary<string, IActivityParameterBuilder> _parameters = new Dictionary<string, IActivityParameterBuilder>();

        protected ActivityDesignerBase(IDesignContext context)
        {
            _context = Ensure.Any.IsNotNull(context, nameof(context));
            // CommandType is fixed for the designer's lifetime, and all the reflection below reads
            // it.
            CommandType = GetCommandType(_context.ActivityName);
        }

        protected virtual void Dispose(bool disposing)
        {

        }

        public abstract void DesignActivity();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The parameter must already have been added in this designer, for example by
        /// DesignUsingParameterSet; otherwise a DiscoveryException naming it is thrown.
        /// </summary>
        public IActivityParameterBuilder UpdateParameter(string name)
        {
            if(!Parameters.ContainsKey(name))
            {
                throw new DiscoveryException($"The parameter {name} was not found.");
            }

            return Parameters[name];
        }

        // Exposing the IDesignContext properties 
        public string ActivityName => _context.ActivityName;

        public string ChangedProperty => _context.ChangedProperty;

        public IDictionary<string, string> Properties => _context.Properties;

        public IActivityFilterBuilder AddFilter(string id)
        {
            return _context.AddFilter(id);
        }

        public IActivityOutputBuilder AddOutput(string id)
        {
            return _context.AddOutput(id);
        }

        public IDesignContext AddOutputType(Type type)
        {
            return _context.AddOutputType(type);
        }

        public IDesignContext AddSmartOutputType<T>()
        {
            return _context.AddSmartOutputType<T>();
        }

        public bool HasPropertyChanged(string name)
        {
            return _context.HasPropertyChanged(name);
        }

        /// <summary>
        /// Gets the type of the backing class
        /// </summary>
        public Type CommandType { get; }

        /// <summary>
        /// Only the first OutputType entry is used. Nothing is added when the attribute is missing,
        /// has no entries, or has an entry with no resolved Type, and a PSObject output is skipped
        /// as well.
        /// </summary>
        protected void DesignActivityOutputs()
        {
            var outputTypeAttribute = CommandType.GetCustomAttribute<OutputTypeAttribute>();
            if(outputTypeAttribute == null)
            {
                return;
            }

            var outputType = outputTypeAttribute.Type.FirstOrDefault()?.Type;
            if(null == outputType)
            {
                return;
            }

            if(typeof(PSObject) != outputType)
            {
                AddOutputType(outputType);
            }
        }

        /// <summary>
        /// Outputs are added before inputs, and the method returns this so callers can keep
        /// chaining on the context.
        /// </summary>
        protected IDesignContext DesignUsingParameterSet(string parameterSetName)
        {
            DesignActivityOutputs();
            DesignActivityInputs(parameterSetName);
            return this;
        }

        private void DesignActivityInputs(string parameterSetName)
        {
            var bindingFlags = BindingFlags.Public | BindingFlags.Instance;

            var propertyList = CommandType.GetProperties(bindingFlags);

            foreach(var propertyInfo in propertyList)
            {
                // With ordinal matching, a property counts when any of its ParameterAttributes is
                // for all parameter sets or for exactly this set name.
                string[] targetParameterSets = { ParameterAttribute.AllParameterSets, parameterSetName };

                var psAttribute = propertyInfo.GetCustomAttributes<ParameterAttribute>()
                                              .FirstOrDefault(x => targetParameterSets.Contains(x.ParameterSetName, StringComparer.Ordinal));
                if (psAttribute != null)
                {
                    var activityInput = propertyInfo.GetCustomAttribute<ActivityInputAttribute>();
                    // Properties without ActivityInputAttribute, or marked dynamic, get no
                    // parameter here.
                    if (activityInput != null && !activityInput.IsDynamic)
                    {
                        var propertyType = GetParameterType(propertyInfo.PropertyType);
                        
                        // The type is unwrapped twice: for int?[] GetParameterType returns the
                        // element type int?, and Nullable.GetUnderlyingType then yields int.
                        var parameterBuilder = AddParameter(propertyInfo.Name)
                            .WithDisplayName(activityInput.Label.IfNullOrEmpty(propertyInfo.Name))
                            .IsMandatory(psAttribute.Mandatory)
                            .WithDataType(Nullable.GetUnderlyingType(propertyType) ?? propertyType);

                        var validateSetAttribute = propertyInfo.GetCustomAttribute<ValidateSetAttribute>();
                        if(validateSetAttribute != null)
                        {
                            // Options are taken straight from the ValidateSet values.
                            parameterBuilder.WithOptions(validateSetAttribute.ValidValues);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unwraps Nullable, maps SwitchParameter (including SwitchParameter?) to bool, and returns
        /// the element type for arrays; any other type passes through, so string stays string.
        /// </summary>
        private static Type GetParameterType(Type propertyType)
        {
            propertyType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

            if (propertyType == typeof(SwitchParameter))
            {
                return typeof(bool);
            }

            return propertyType.GetElementType() ?? propertyType; // to deal with arrays
        }

        public IActivityParameterBuilder AddParameter(string id)
        {
            // The builder is stored under id in _parameters, so later UpdateParameter calls with
            // the same id find it.
            return _parameters.GetOrAdd(id, _ => _context.AddParameter(id));
        }

        public IDiscoveryParameterBuilder AddDiscovery(string id)
        {
	        return _context.AddDiscovery(id);
        }

        public string GetPropertyOrDefault(string propertyName)
        {
	        return _context.Properties.GetValueOrDefault(propertyName);
        }

        protected IReadOnlyDictionary<string, IActivityParameterBuilder> Parameters => _parameters;

        public void AddOutputType<T>()
        {
            _context.AddOutputType(typeof(T));
        }

        /// <summary>
        /// Routed through AddParameter so dynamic parameters are also tracked in _parameters.
        /// </summary>
        public IActivityParameterBuilder AddDynamicParameter(string id)
        {
            return AddParameter(id).IsDynamic(true);
        }

    }
}
