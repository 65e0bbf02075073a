/*
 * A List subclass adding no members; it behaves as List<T>.
 */
using System.Collections.Generic;

namespace AIWar
{
    public class FastDump<T> : List<T>
    {
    }
}
