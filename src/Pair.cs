/*
 * Two public, freely settable fields holding values of any types.
 */
namespace AIWar
{
    public class Pair<T1, T2>
    {
        public T1 First;
        public T2 Second;
    }
}
