// Stand-in for Windows PowerShell's LanguagePrimitives: converting a value to a type the way a script's cast does,
// for the plain cases the modules meet (the wrapped object itself, IConvertible values, enum names, text).
using System.Globalization;

namespace System.Management.Automation
{
    public static class LanguagePrimitives
    {
        public static bool TryConvertTo(object valueToConvert, Type resultType, out object result)
        {
            var value = valueToConvert is PSObject wrapped ? wrapped.BaseObject : valueToConvert;
            result = null;
            try
            {
                if (value == null)
                    return !resultType.IsValueType || Nullable.GetUnderlyingType(resultType) != null;
                var type = Nullable.GetUnderlyingType(resultType) ?? resultType;
                if (type.IsInstanceOfType(value))
                    result = value;
                else if (type == typeof(string))
                    result = Convert.ToString(value, CultureInfo.InvariantCulture);
                else if (type.IsEnum)
                    result = Enum.Parse(type, Convert.ToString(value, CultureInfo.InvariantCulture), true);
                else
                    result = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception exception) when (exception is FormatException || exception is InvalidCastException || exception is OverflowException || exception is ArgumentException)
            {
                return false;
            }
        }
    }
}
