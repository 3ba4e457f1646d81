/*
 * Plain data for one menu entry: text, image URL, content-type id and name, and a string-to-string
 * Parameters dictionary that is null unless assigned.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class MenuItemDto
    {
        public int ContentTypeId { get; set; }
        public string ContentTypeName { get; set; }
        public string ImageUrl { get; set; }
        public Dictionary<string, string> Parameters { get; set; }
        public string Text { get; set; }
    }
}
