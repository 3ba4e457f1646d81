/*
 * One name and value pair passed with menu content.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class MenuParameter
    {

        public string Parameter { get; set; }

        public string Value { get; set; }
    }
}
