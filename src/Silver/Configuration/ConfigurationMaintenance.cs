namespace Silver.Configuration
{
    public static class ConfigurationMaintenance
    {
        /// <summary>The version stamp given to a new entity: the current UTC time.</summary>
        public static string EntityVersion() => DateTime.UtcNow.ToString("yyyy.MM.dd.HHmmss");
    }

    public static class StaticConfigurator
    {
    }
}
