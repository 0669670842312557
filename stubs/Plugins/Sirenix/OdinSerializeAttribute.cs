// Stand-in for Odin's OdinSerialize attribute (Sirenix.Serialization): marks a member for Odin's serializer.
using System;

namespace Sirenix.Serialization
{
    public class OdinSerializeAttribute : Attribute
    {
    }
}
