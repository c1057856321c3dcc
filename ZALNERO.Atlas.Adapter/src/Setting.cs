namespace ZALNERO.Atlas.Adapter
{
    /// <summary>
    /// One entry of the application settings: an id and its value as text.
    /// </summary>
    public class Setting
    {
        public string Id { get; set; }

        public string Value { get; set; }

        public Setting()
        {
        }

        public Setting(string id, string value)
        {
            Id = id;
            Value = value;
        }
    }
}
