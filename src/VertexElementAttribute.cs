/*
 * Marks a vertex-struct field or property with its Direct3D 9 declaration type and usage. Type and
 * Usage are fixed by the constructor, while Stream, Method and the internal Offset can be set
 * afterwards.
 */
using System;
using SlimDX.Direct3D9;

namespace AIWar
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class VertexElementAttribute : Attribute
    {
        public int  Stream { get; set; }

        public DeclarationMethod Method { get; set; }

        public DeclarationUsage Usage { get; private set; }

        public DeclarationType Type { get; private set; }
        internal int Offset { get; set; }


        public VertexElementAttribute(DeclarationType type, DeclarationUsage usage)
        {
            Type = type;
            Usage = usage;
        }
    }
}
