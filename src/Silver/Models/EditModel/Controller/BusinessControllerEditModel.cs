/*
 * Names a controller and, two wrappers deep, the business entity it serves; both wrappers start
 * non-null, so a new controller reads SilverBusinessEntities.SilverBusinessEntity.Name as null
 * without null checks.
 */
namespace Silver.Models.EditModel.Controller
{
    /// <summary>A controller of the solution, serving one business entity.</summary>
    public class BusinessControllerEditModel
    {
        public string Name { get; set; }
        public SilverBusinessEntities SilverBusinessEntities { get; set; } = new SilverBusinessEntities();
    }

    public class SilverBusinessEntities
    {
        public SilverBusinessEntity SilverBusinessEntity { get; set; } = new SilverBusinessEntity();
    }

    public class SilverBusinessEntity
    {
        public string Name { get; set; }
    }
}
