/*
 * Models a stat as a saved base value plus a transient, ordered list of affectors. EffectiveValue
 * feeds the base through each affector in insertion order, and each affector receives the previous
 * one's output. Affectors are not saved, and the list is recreated empty after a DataContract
 * load, so buffs must add them again. IntStat and FloatStat clamp the effective value at zero;
 * BoolStat does not clamp.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Caravan.Buffs
{
    [System.Serializable]
    [DataContract]
    public class Stat<T> : IStat, IConstStat<T>
    {
        [SerializeField, DataMember]
        private T baseValue = default(T);
        [System.NonSerialized, IgnoreDataMember]
        private List<Affector> affectors = new List<Affector>();

        public Stat(T val = default(T))
        {
            baseValue = val;
        }

        /// <summary>
        /// Adding an affector instance that is already present is ignored, so repeated calls with
        /// the same instance do not stack it.
        /// </summary>
        public void AddAffector(Affector affector)
        {
            if (!affectors.Contains(affector))
            {
                affectors.Add(affector);
            }
        }

        public void RemoveAffector(Affector affector)
        {
            // Removing an affector that is not in the list does nothing.
            affectors.Remove(affector);
        }

        /// <summary>
        /// Each affector's result becomes the input of the next; an empty list returns baseVal
        /// unchanged.
        /// </summary>
        public T ApplyAffectors(T baseVal)
        {
            for (int i = 0; i < affectors.Count; ++i)
            {
                baseVal = (T) affectors[i].Invoke(baseVal);
            }

            return baseVal;
        }

        [IgnoreDataMember]
        public T BaseValue
        {
            get { return baseValue; }
            set { baseValue = value; }
        }

        [IgnoreDataMember]
        public virtual T EffectiveValue
        {
            get { return ApplyAffectors(baseValue); }
        }

        [OnDeserialized]
        private void InitAffectorList(StreamingContext context)
        {
            // DataContract deserialization skips the field initializer, so without this line the
            // list would be null after a load.
            affectors = new List<Affector>();
        }
    }

    [System.Serializable, DataContract]
    public class IntStat : Stat<int>
    {
        public IntStat(int val = default(int)) : base(val)
        {

        }

        [IgnoreDataMember]
        public override int EffectiveValue
        {
            // Only the reported value is clamped. A base of 3 with an affector subtracting 5 gives
            // -2, reported as 0, while BaseValue can still be negative.
            get { return Mathf.Max(0, base.EffectiveValue); }
        }

        /// <summary>
        /// Produces a new stat with no affectors attached.
        /// </summary>
        public static implicit operator IntStat(int val)
        {
            return new IntStat(val);
        }

        /// <summary>
        /// Both operators change the given instance and return that same object, so `stat += 1`
        /// alters a stat that other code may share and that may carry affectors.
        /// </summary>
        public static IntStat operator +(IntStat stat, int right)
        {
            stat.BaseValue += right;
            return stat;
        }

        public static IntStat operator -(IntStat stat, int right)
        {
            stat.BaseValue -= right;
            return stat;
        }
    }

    [System.Serializable, DataContract]
    public class FloatStat : Stat<float>
    {
        public FloatStat(float val = default(float)) : base(val)
        {

        }

        [IgnoreDataMember]
        public override float EffectiveValue
        {
            get { return Mathf.Max(0, base.EffectiveValue); }
        }

        public static implicit operator FloatStat(float val)
        {
            return new FloatStat(val);
        }
    }

    [System.Serializable, DataContract]
    public class BoolStat : Stat<bool>
    {
        public BoolStat(bool val = default(bool)) : base(val)
        {

        }

        public static implicit operator BoolStat(bool val)
        {
            return new BoolStat(val);
        }
    }
}
