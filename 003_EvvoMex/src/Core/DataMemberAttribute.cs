/*
 * Marker attribute with no members, applied to each serialized proxy property.
 */
using System;

namespace EvvoMex.Core
{
    public class DataMemberAttribute : Attribute
    {
    }
}
