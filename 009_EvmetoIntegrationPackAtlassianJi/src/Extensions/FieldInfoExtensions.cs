/*
 * Resolves a user-supplied text to the Id of one of a field's allowed values. It tries, in order,
 * a match on Key, then on Name, then on Value.
 */
using System;
using System.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Extensions
{
    public static class FieldInfoExtensions
    {
        /// <summary>
        /// Single throws when there is no match and also when there is more than one, so a
        /// duplicated key falls through to the name lookup. For example, with an allowed value
        /// whose Key is HIGH and Name is High, the input High fails the key lookup and returns that
        /// value's Id by name. If the value lookup also fails, its exception reaches the caller.
        /// </summary>
        public static string GetAllowedValueId(this FieldInfo field, string allowedValueOrName)
        {
            var fieldName = field.Name;
            // Checked first so that a field with no allowed values reports the field and input,
            // rather than the generic error from Single.
            if (!field.AllowedValues.Any())
                throw new ApplicationException("The field: " + fieldName + " has no allowed value: " + allowedValueOrName);
            try
            {
                return field.GetAllowedValueIdByKey(allowedValueOrName);
            }
            catch (Exception)
            {
                try
                {
                    return field.GetAllowedValueIdByName(allowedValueOrName);                    
                }
                catch (Exception)
                {
                    return field.GetAllowedValueIdByValue(allowedValueOrName);
                }
            }
        }

        /// <summary>
        /// Each lookup compares with ordinal, case-sensitive string equality.
        /// </summary>
        public static string GetAllowedValueIdByKey(this FieldInfo field, string allowedValueName)
        {
            return field.AllowedValues.Where(value => value.Key == allowedValueName).Select(value => value.Id).Single();
        }
        
        public static string GetAllowedValueIdByName(this FieldInfo field, string allowedValueName)
        {
            return field.AllowedValues.Where(value => value.Name == allowedValueName).Select(value => value.Id).Single();
        }

        public static string GetAllowedValueIdByValue(this FieldInfo field, string allowedValue) 
        {
            return field.AllowedValues.Where(value => value.Value == allowedValue).Select(value => value.Id).Single();
        }

    }
}
