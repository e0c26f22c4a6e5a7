/*
 * Models a variable value identified by uuid and name, whose value is set after construction
 * through SetValue. Create picks VariableUserValue only when kind is exactly "user". That subclass
 * starts with value -1 and sorts its input into either a numeric id in value or an Email in
 * user_value.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class VariableValue
    {
        public static VariableValue Create(string kind, string uuid, string name)
        {
            switch (kind)
            { 
                case "user":
                    {
                        return new VariableUserValue(uuid, name);
                    }
                default:
                    {
                        return new VariableValue(uuid, name);
                    }
            }
        }

        public VariableValue(string uuid, string name)
        {
            this.uuid = uuid;
            this.name = name;
        }

        public virtual void SetValue(object v)
        {
            value = v;
        }

        public string uuid { get; }
        public string name { get; }
        public object value { get; protected set; }
    }
    public class VariableUserValue : VariableValue
    {
        public VariableUserValue(string uuid, string name) : base(uuid, name)
        {
            value = -1;
            user_value = null;
        }
        public override void SetValue(object v)
        {
            if (v is long l)
            {
                value = l;
                user_value = null;
                return;
            }

            // A string that parses as a long, such as "42", becomes the id 42, and any other
            // string clears value and is wrapped as an Email. Input of any other type, null
            // included, is ignored and leaves the earlier state.
            if (v is string s)
            {
                if (long.TryParse(s, out long lStr))
                {
                    value = lStr;
                    user_value = null;
                }
                else
                {
                    value = null;
                    user_value = new Email(s);
                }
            }
        }
        
        public object user_value { get; private set;}
    }
}
