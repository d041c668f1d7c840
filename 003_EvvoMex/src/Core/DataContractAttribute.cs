/*
 * Marker attribute with no members, applied to JSON proxy classes.
 */
using System;

namespace EvvoMex.Core
{
    public class DataContractAttribute : Attribute
    {
    }
}
