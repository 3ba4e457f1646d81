/*
 * Menu response made up of named sections, each holding menu items; both constructors start their
 * collections as zero-length arrays, so an empty menu needs no null checks.
 */
using System.Collections.Generic;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class MenuResponse : BaseResponse
    {

        public MenuResponse()
        {
            this.Sections = new MenuSection[0];
        }

        public MenuSection[] Sections { get; set; }
    }

    public class MenuSection
    {

        public MenuSection()
        {
            this.Items = new MenuItem[0];
        }

        /// <summary>
        /// Typed as IEnumerable, so any sequence can be assigned to it; it starts as an empty
        /// array.
        /// </summary>
        public IEnumerable<MenuItem> Items { get; set; }

        public string Name { get; set; }
    }
}
