namespace Evmeto.IntegrationPack.BMC.Remedy.Interface
{
    /// <summary>
    /// How a session reaches and logs in to the AR System server.
    /// </summary>
    public class RemedyConfiguration
    {
        public string RemedyServer { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Authentication { get; set; }
        public bool ShowDisplayOnly { get; set; }
        public bool UnicodeServer { get; set; }
    }

    public class RemedyApplication
    {
        public RemedyApplication(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// A form, equal to any other form of the same name.
    /// </summary>
    public class RemedyForm
    {
        public RemedyForm(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as RemedyForm;
            return other != null && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }
    }
}
