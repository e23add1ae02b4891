// Stand-in for UniRx's Tuple<...> (arity 2-4, reference types so `as` works); own code written from the game's calls.
using System;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// UniRx declares its Tuple types as structs, but these are classes, so an unset tuple is null
    /// rather than a tuple of default items, and == compares references, not items.
    /// </summary>
    [Serializable]
    public class Tuple<T1, T2>
    {
        public Tuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; }
        public T2 Item2 { get; }

        public override bool Equals(object obj)
        {
            return obj is Tuple<T1, T2> o
                && EqualityComparer<T1>.Default.Equals(Item1, o.Item1)
                && EqualityComparer<T2>.Default.Equals(Item2, o.Item2);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Item1, Item2);
        }

        public override string ToString()
        {
            return "(" + Item1 + ", " + Item2 + ")";
        }
    }

    [Serializable]
    public class Tuple<T1, T2, T3>
    {
        public Tuple(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }

        public T1 Item1 { get; }
        public T2 Item2 { get; }
        public T3 Item3 { get; }

        public override bool Equals(object obj)
        {
            return obj is Tuple<T1, T2, T3> o
                && EqualityComparer<T1>.Default.Equals(Item1, o.Item1)
                && EqualityComparer<T2>.Default.Equals(Item2, o.Item2)
                && EqualityComparer<T3>.Default.Equals(Item3, o.Item3);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Item1, Item2, Item3);
        }

        public override string ToString()
        {
            return "(" + Item1 + ", " + Item2 + ", " + Item3 + ")";
        }
    }

    [Serializable]
    public class Tuple<T1, T2, T3, T4>
    {
        public Tuple(T1 item1, T2 item2, T3 item3, T4 item4)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
            Item4 = item4;
        }

        public T1 Item1 { get; }
        public T2 Item2 { get; }
        public T3 Item3 { get; }
        public T4 Item4 { get; }

        public override bool Equals(object obj)
        {
            return obj is Tuple<T1, T2, T3, T4> o
                && EqualityComparer<T1>.Default.Equals(Item1, o.Item1)
                && EqualityComparer<T2>.Default.Equals(Item2, o.Item2)
                && EqualityComparer<T3>.Default.Equals(Item3, o.Item3)
                && EqualityComparer<T4>.Default.Equals(Item4, o.Item4);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Item1, Item2, Item3, Item4);
        }

        public override string ToString()
        {
            return "(" + Item1 + ", " + Item2 + ", " + Item3 + ", " + Item4 + ")";
        }
    }
}
