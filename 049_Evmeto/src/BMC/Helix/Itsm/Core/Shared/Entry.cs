using System.Collections.Generic;
using System.Dynamic;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    /// <summary>
    /// Represents a fields and its values on a Remedy record entry. The property map
    /// case must match the Remedy case exactly.
    /// </summary>
    public sealed class Entry : DynamicObject
    {
        #region Data

        private IDictionary<string, object> _properties;

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets/sets a dictionary of the case-sensetive fields and values for a Remedy entry.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        [JsonProperty("values")]
        public IDictionary<string, object> Properties
        {
            // Properties is created on first read, so it is never null unless set to null
            // explicitly. Json.NET can replace it with the deserialized "values" map, and key
            // matching then depends on that map's comparer.
            get => _properties ?? (_properties = new Dictionary<string, object>());
            set => _properties = value;
        }

        #endregion
        #region DynamicObject

        /// <summary>
        /// Provides the implementation for operations that get member values. Classes
        /// derived from the <see cref="T:System.Dynamic.DynamicObject"/> class can override
        /// this method to specify dynamic behavior for operations such as getting a value
        /// for a property.
        /// </summary>
        /// <param name="binder">
        /// Provides information about the object that called the dynamic operation.
        /// The binder.Name property provides the name of the member on which the dynamic
        /// operation is performed. For example, for the Console.WriteLine(sampleObject.SampleProperty)
        /// statement, where sampleObject is an instance of the class derived from the
        /// <see cref="T:System.Dynamic.DynamicObject"/> class, binder.Name returns "SampleProperty".
        /// The binder.IgnoreCase property specifies whether the member name is case-sensitive.
        /// </param>
        /// <param name="result">
        /// The result of the get operation. For example, if the method is called for a
        /// property, you can assign the property value to result.
        /// </param>
        /// <returns>
        /// true if the operation is successful; otherwise, false. If this method returns
        /// false, the run-time binder of the language determines the behavior. (In most
        /// cases, a run-time exception is thrown.)
        /// </returns>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // An unknown member returns false, so the dynamic binder throws instead of yielding
            // null. Lookup uses the exact member name as the key.
            return Properties.TryGetValue(binder.Name, out result);
        }

        /// <summary>
        /// Provides the implementation for operations that set member values. Classes derived
        /// from the <see cref="T:System.Dynamic.DynamicObject"/> class can override this
        /// method to specify dynamic behavior for operations such as setting a value for
        /// a property.
        /// </summary>
        /// <param name="binder">
        /// Provides information about the object that called the dynamic operation.
        /// The binder.Name property provides the name of the member to which the value
        /// is being assigned. For example, for the statement sampleObject.SampleProperty
        /// = "Test", where sampleObject is an instance of the class derived from the
        /// <see cref="T:System.Dynamic.DynamicObject"/> class, binder.Name returns "SampleProperty".
        /// The binder.IgnoreCase property specifies whether the member name is case-sensitive.
        /// </param>
        /// <param name="value">
        /// The value to set to the member. For example, for sampleObject.SampleProperty
        /// = "Test", where sampleObject is an instance of the class derived from the
        /// <see cref="T:System.Dynamic.DynamicObject"/> class, the value is "Test".
        /// </param>
        /// <returns>
        /// true if the operation is successful; otherwise, false. If this method returns
        /// false, the run-time binder of the language determines the behavior. (In most
        /// cases, a language-specific run-time exception is thrown.)
        /// </returns>
        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Setting a member always succeeds, adding the key or overwriting its value.
            Properties[binder.Name] = value;
            return true;
        }

        #endregion
    }
}
