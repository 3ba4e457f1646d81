/*
 * Marker attribute with no members; LinkerPreserve carries it.
 */
using System;

namespace CALVEZA.Mobile.Model
{
    public class PreserveAttribute : Attribute
    {
    }
}
