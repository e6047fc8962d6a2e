namespace DalreVia.Projects.SQLite
{
    /// <summary>
    /// Name and SQL type of one column of a <seealso cref="DatabaseTable"/>.
    /// </summary>
    public class DatabaseTableField
    {
        public DatabaseTableField(string name, string type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; }

        public string Type { get; }
    }
}
