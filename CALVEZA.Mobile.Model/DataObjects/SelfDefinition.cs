/*
 * One self-definition option with an id, a name and an IsMember flag.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class SelfDefinition
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsMember { get; set; }
    }
}
