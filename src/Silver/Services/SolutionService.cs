using Newtonsoft.Json;
using Silver.Application;

namespace Silver.Services
{
    /// <summary>The solution being edited: loaded once from its JSON file, written back by Save.</summary>
    public interface ISolutionService
    {
        SilverSolution Solution { get; }

        void Save(SilverSolution solution);
    }

    public class SolutionService : ISolutionService
    {
        private readonly string filePath;

        public SolutionService(string filePath)
        {
            this.filePath = filePath;
            Solution = JsonConvert.DeserializeObject<SilverSolution>(File.ReadAllText(filePath));
        }

        public SilverSolution Solution { get; }

        public void Save(SilverSolution solution)
        {
            File.WriteAllText(filePath, JsonConvert.SerializeObject(solution, Formatting.Indented));
        }
    }

    /// <summary>Injected by AddSingleBaseEntityComponent, which calls nothing on it.</summary>
    public interface IControllerService
    {
    }

    public class ControllerService : IControllerService
    {
    }

    /// <summary>Injected by BaseEntitySourceComponent, which calls nothing on it.</summary>
    public interface IEntityDependencyService
    {
    }

    public class EntityDependencyService : IEntityDependencyService
    {
    }
}
