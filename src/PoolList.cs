using System.Collections.Generic;

namespace AIWar
{
    /// <summary>Free list of released items for reuse; holds at most MaxSize of them.</summary>
    public class PoolList<T> where T : class
    {
        private readonly Stack<T> items = new Stack<T>();
        private readonly int maxSize;

        public PoolList(int MaxSize)
        {
            maxSize = MaxSize;
        }

        public void AddItem(T Item)
        {
            if (items.Count < maxSize)
                items.Push(Item);
        }

        /// <summary>A released item, or null when there is none.</summary>
        public T GetAndRemoveItem()
        {
            return items.Count > 0 ? items.Pop() : null;
        }
    }
}
