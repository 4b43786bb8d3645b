namespace Silver.Models.EditModel.Cards
{
    /// <summary>
    /// A card template of the solution: the layout a business entity's records are shown in as cards.
    /// A template without BusinessEntityName serves every business entity.
    /// </summary>
    public class CardTemplateEditModel
    {
        public string Name { get; set; }
        public string BusinessEntityName { get; set; }
    }
}
