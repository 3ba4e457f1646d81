/*
 * Says whether a manifesto exists and which ElectionManifestoViewType to show it with.
 */
using CALVEZA.Mobile.Model.Enumerations;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionManifesto
    {
        public bool HasManifesto { get; set; }

        public ElectionManifestoViewType ViewOption { get; set; }
    }
}
