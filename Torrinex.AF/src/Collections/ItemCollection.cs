/*
 * Typed list over CollectionBase that casts stored objects to T on read, plus two methods that
 * swap an entry with a neighbour.
 */
using System;
using System.Collections.Generic;

namespace Torrinex.AF.Collections
{
    public class ItemCollection<T> : System.Collections.CollectionBase
    {
        public T this[int index]
        {
            get
            {
                return ((T)List[index]);
            }
            set // 인덱서 설정자.
            {
                List[index] = value;
            }
        }

        public int IndexOf(T value)
        {
            return List.IndexOf(value);
        }

        public bool Contains(T value)
        {
            return List.Contains(value);
        }

        public int Add(T value)
        {
            return (List.Add(value));
        }
        public void Insert(int index, T value)
        {
            List.Insert(index, value);
        }

        public void Remove(T value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Copies the entry in front of its neighbour, then removes the original now at index + 1:
        /// [A,B,C] with index 2 gives [A,C,B,C], then [A,C,B]; index 0 returns false.
        /// </summary>
        public bool OrderUP(int index)
        {
            if (List != null && index > 0)
            {
                List.Insert(index - 1, List[index]);
                List.RemoveAt(index + 1);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Inserts a copy at index + 2, then removes the original at index: [A,B,C] with index 0
        /// gives [A,B,A,C], then [B,A,C]; the last index returns false.
        /// </summary>
        public bool OrderDN(int index)
        {
            if (List != null && index < List.Count - 1)
            {
                List.Insert(index + 2, List[index]);
                List.RemoveAt(index);
                return true;
            }
            return false;
        }
    }
}
