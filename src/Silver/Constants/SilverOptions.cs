namespace Silver.Constants
{
    public static class SilverOptions
    {
        /// <summary>The scheduler views a list can open on (key: view, value: display text).</summary>
        public static Dictionary<string, string> SchedulerDateViewOptions => new Dictionary<string, string>
        {
            { "Day", "Day" },
            { "Week", "Week" },
            { "WorkWeek", "Work Week" },
            { "Month", "Month" },
            { "Agenda", "Agenda" }
        };
    }

    public static class GlobalEnums
    {
    }
}
