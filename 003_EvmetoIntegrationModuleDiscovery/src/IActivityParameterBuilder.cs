/*
 * Fluent builder for an activity parameter, obtained from IDesignContext.AddParameter. Flags, data
 * type, default value, description, display name, tag and option lists are each set through a
 * method that returns the builder, so a whole definition reads as one chain.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    using System;
    using System.Collections.Generic;

    public interface IActivityParameterBuilder
    {
        /// <summary>
        /// Each boolean setter defaults to true, so a bare call such as IsMandatory() turns the
        /// flag on.
        /// </summary>
        IActivityParameterBuilder AllowEmptyString(bool value = true);

        IActivityParameterBuilder AllowNull(bool value = true);

        IActivityParameterBuilder IsDynamic(bool value = true);

        IActivityParameterBuilder IsMandatory(bool value = true);

        IActivityParameterBuilder IsSecure(bool value = true);

        IActivityParameterBuilder WithDataType(Type type);

        IActivityParameterBuilder WithDefaultValue(object value);

        IActivityParameterBuilder WithDescription(string value);

        IActivityParameterBuilder WithDisplayName(string value);

        /// <summary>
        /// Unlike the other setters, this leaves the parameter chain for an IOptionBuilder.
        /// </summary>
        IOptionBuilder WithOption(object value);

        IActivityParameterBuilder WithOptions(params object[] values);

        IActivityParameterBuilder WithOptions(IEnumerable<object> values);

        IActivityParameterBuilder WithTag(string value);

        [Obsolete]
        IActivityParameterBuilder WithValues(IEnumerable<object> values);

        [Obsolete]
        IActivityParameterBuilder WithValues(params object[] values);
    }
}
