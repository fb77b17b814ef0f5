/*
 * Keeps a one-to-one mapping between values of two distinct types, so either member of a pair
 * finds the other. Two dictionaries hold the same pairs in opposite directions. Add and both
 * Remove overloads change the two dictionaries together, which keeps them mirrored. Lookups by
 * either member use the dictionary keyed by that member's type, and enumeration walks only the
 * first one.
 */
using System;
using System.Collections.Generic;

namespace Dranefen.General.Collections
{
    public sealed class PairsCollection<T1, T2> : IEnumerable<KeyValuePair<T1, T2>>
    {
        /// <summary>
        /// Identical type arguments are rejected because each T1 overload would then have the same
        /// signature as its T2 twin, and calls could not be told apart.
        /// </summary>
        public PairsCollection()
        {
            if (typeof(T1) == typeof(T2)) throw new Exception("Types are not different.");
        }

        /// <summary>
        /// Chains to the parameterless constructor so the type check runs, then re-adds each pair
        /// through Add so the null and uniqueness rules apply again.
        /// </summary>
        public PairsCollection(PairsCollection<T1, T2> collection)
            : this()
        {
            foreach (KeyValuePair<T1, T2> each in collection)
                this.Add(each.Key, each.Value);
        }

        private Dictionary<T1, T2> _col1 = new Dictionary<T1, T2>();
        private Dictionary<T2, T1> _col2 = new Dictionary<T2, T1>();

        public int Count
        {
            get { return _col1.Count; }
        }

        public T1 this[T2 secondMember]
        {
            get { return this.GetMember(secondMember); }
        }
        
        public T2 this[T1 firstMember]
        {
            get { return this.GetMember(firstMember); }
        }

        public void Add(T1 firstMember, T2 secondMember)
        {
            // For value-type members these null tests are always false. The exception fires when
            // either member already belongs to a pair, not only when both do, so a member never
            // maps to two partners.
            if (firstMember == null || secondMember == null) throw new Exception("Pairs members cannot be null.");
            else if (!_col1.ContainsKey(firstMember) && !_col2.ContainsKey(secondMember))
            {
                _col1.Add(firstMember, secondMember);
                _col2.Add(secondMember, firstMember);
            }
            else throw new Exception("Both members are already used in pairs collection.");
        }

        public void Remove(T1 firstMember)
        {
            if (_col1.ContainsKey(firstMember))
            {
                // The partner is read before the key is removed, because after that removal it
                // could no longer be looked up.
                _col2.Remove(_col1[firstMember]);
                _col1.Remove(firstMember);
            }
            else throw new Exception("Unknown pair.");
        }

        public void Remove(T2 secondMember)
        {
            if (_col2.ContainsKey(secondMember))
            {
                _col1.Remove(_col2[secondMember]);
                _col2.Remove(secondMember);
            }
            else throw new Exception("Unknown pair.");
        }

        public void Clear()
        {
            _col1.Clear();
            _col2.Clear();
        }

        public bool Contains(T1 firstMember)
        {
            return _col1.ContainsKey(firstMember);
        }

        public bool Contains(T2 secondMember)
        {
            return _col2.ContainsKey(secondMember);
        }

        public T2 GetMember(T1 firstMember)
        {
            if (this.Contains(firstMember)) return _col1[firstMember];
            else throw new Exception("Unknown pair.");
        }

        public T1 GetMember(T2 secondMember)
        {
            if (this.Contains(secondMember)) return _col2[secondMember];
            else throw new Exception("Unknown pair.");
        }

        public void TryGetMember(T1 firstMember, out T2 secondMember)
        {
            // On a miss the out value is left at default(T2) and the caller is not told, so
            // Contains is needed to tell a miss from a stored default value.
            _col1.TryGetValue(firstMember, out secondMember);
        }

        public void TryGetMember(T2 secondMember, out T1 firstMember)
        {
            _col2.TryGetValue(secondMember, out firstMember);
        }

        #region IEnumerable<KeyValuePair<T1,T2>> Members

        /// <summary>
        /// Yields pairs keyed by the first member. Changing the collection during enumeration makes
        /// the enumerator throw.
        /// </summary>
        public IEnumerator<KeyValuePair<T1, T2>> GetEnumerator()
        {
            return _col1.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _col1.GetEnumerator();
        }

        #endregion
    }
}
