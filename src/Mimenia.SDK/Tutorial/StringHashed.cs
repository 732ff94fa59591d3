/*
 * A serializable wrapper around a string that is compared by value. A null inner string counts as
 * empty, so equality and hashing treat null and "" alike; a plain string converts to it
 * implicitly.
 */
using System;
using UnityEngine;

namespace Mimenia.SDK
{
    [Serializable]
    public class StringHashed
    {
        [SerializeField]
        string value;

        public string Value
        {
            get { return value ?? string.Empty; }
        }

        public static implicit operator StringHashed(string s)
        {
            return new StringHashed { value = s };
        }

        public static bool operator ==(StringHashed a, StringHashed b)
        {
            // ReferenceEquals avoids calling this operator again. Two null references are equal,
            // while one null against one object is not.
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Value == b.Value;
        }

        public static bool operator !=(StringHashed a, StringHashed b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // An obj of another type becomes null here and so compares unequal, because this is
            // never null.
            return this == obj as StringHashed;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
