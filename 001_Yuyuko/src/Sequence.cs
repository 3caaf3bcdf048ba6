using System;
using System.Collections;
using System.Collections.Generic;

namespace Yuyuko
{
    /// <summary>
    /// Single item in a Sequence.
    /// </summary>
    /// <typeparam name="T">Type of data contained in SequenceItem.</typeparam>
    public class SequenceItem<T>
    {
        /// <summary>
        /// An item occupies the span from Begin to Begin + Duration in sequence time.
        /// </summary>
        private float _duration;

        internal float _begin;
        internal SequenceItem<T> _previous;
        internal SequenceItem<T> _next;
        private T _data;

        /// <summary>
        /// Data item of the SequenceItem.
        /// </summary>
        public T Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Duration of SequenceItem.
        /// </summary>
        public float Duration
        {
            get { return _duration; }
        }

        /// <summary>
        /// Begin time in the Sequence of this item.
        /// </summary>
        public float Begin
        {
            get { return _begin; }
        }

        /// <summary>
        /// End time in the Sequence of this item.
        /// </summary>
        public float End
        {
            get { return _begin + _duration; }
        }

        /// <summary>
        /// Previous SequenceItem during this Sequence. Circular in a looping Sequence.
        /// </summary>
        public SequenceItem<T> Previous
        {
            get { return _previous; }
        }

        /// <summary>
        /// Next SequenceItem in this Sequence. Circular in a looping Sequence.
        /// </summary>
        public SequenceItem<T> Next
        {
            get { return _next; }
        }

        /// <summary>
        /// Create a new SequenceItem.
        /// </summary>
        /// <param name="data">Data item.</param>
        /// <param name="time">Duration of SequenceItem.</param>
        public SequenceItem(T data, float time)
        {
            _data = data;
            _duration = time;
        }

        public static SequenceItem<T> Empty
        {
            get
            {
                return _empty;
            }
        }
        /// <summary>
        /// Shared sentinel with duration -1, the Previous of a first item; its own Next stays
        /// unset, as it is shared by every sequence of the same T.
        /// </summary>
        public static SequenceItem<T> _empty = new SequenceItem<T>(default(T), -1);
    }

    /// <summary>
    /// Sequence collection implementation.
    /// </summary>
    /// <typeparam name="T">Type of data contained in Sequence.</typeparam>
    public class Sequence<T> : IEnumerable<SequenceItem<T>>
    {
        protected List<SequenceItem<T>> _sequence;
        protected float _duration;

        /// <summary>
        /// Create a new Sequence.
        /// </summary>
        public Sequence()
        {
            _sequence = new List<SequenceItem<T>>();
            _duration = 0;
        }

        /// <summary>
        /// Add an item for a given duration to the Sequence.
        /// </summary>
        /// <param name="item">Data item of this Sequence item.</param>
        /// <param name="duration">Duration of this Sequence item.</param>
        public virtual void Add(T item, float duration)
        {
            SequenceItem<T> sItem = new SequenceItem<T>(item, duration);
            // Items are laid out back to back; for example durations 2 and 3 give begins 0 and 2.
            sItem._begin = _duration;

            SequenceItem<T> prev = SequenceItem<T>.Empty;
            if (_sequence.Count > 0)
            {
                prev = _sequence[_sequence.Count-1];
                prev._next = sItem;
            }

            sItem._previous = prev;

            _sequence.Add(sItem);

            _duration += duration;
        }

        /// <summary>
        /// Get the Data item for a time in the Sequence.
        /// </summary>
        /// <param name="time">Sequence time to sample.</param>
        /// <returns>Data item in effect at specified time.</returns>
        public virtual T GetItem(float time)
        {
            return GetSequenceItem(time).Data;
        }

        /// <summary>
        /// Get the SequenceItem for a time in the Sequence.
        /// </summary>
        /// <param name="time">Sequence time to sample.</param>
        /// <returns>SequenceItem in effect at specified time.</returns>
        public virtual SequenceItem<T> GetSequenceItem(float time)
        {
            // Times past the end clamp to the last item; on an empty sequence this throws.
            if (time > _duration)
                return _sequence[_sequence.Count - 1];

            IEnumerator enumerator = _sequence.GetEnumerator();
            SequenceItem<T> item = SequenceItem<T>.Empty;

            enumerator.Reset();
            if (enumerator.MoveNext())
            {
                item = (SequenceItem<T>)enumerator.Current;

                // Subtracts durations until time falls within one item; a time exactly on a
                // boundary maps to the earlier item.
                while (time > ((SequenceItem<T>)enumerator.Current).Duration)
                {
                    time -= ((SequenceItem<T>)enumerator.Current).Duration;
                    // Rounding in the subtractions can leave a remainder after the last item,
                    // which then stays the item.
                    if (!enumerator.MoveNext())
                        break;
                    item = (SequenceItem<T>)enumerator.Current;
                }
            }

            return item;
        }

        public virtual float GetSequenceTime(float time)
        {
            return time;
        }

        #region IEnumerable<Sequence<T>> Members

        public IEnumerator<SequenceItem<T>> GetEnumerator()
        {
            foreach (SequenceItem<T> si in _sequence)
                yield return si;
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Sequence that loops for endless cycles.
    /// </summary>
    /// <typeparam name="T">Type of data contained in the LoopingSequence.</typeparam>
    public class LoopingSequence<T> : Sequence<T>
    {

        public override T GetItem(float time)
        {
            // Wraps time into one cycle; with zero total duration the result is NaN.
            time %= _duration;

            return base.GetItem(time);
        }

        public override SequenceItem<T> GetSequenceItem(float time)
        {
            time %= _duration;

            return base.GetSequenceItem(time);
        }

        public override float GetSequenceTime(float time)
        {
            return base.GetSequenceTime(time) % _duration;
        }


        public override void Add(T item, float duration)
        {
            base.Add(item, duration);
            
            SequenceItem<T> curr = _sequence[_sequence.Count - 1];
            // Closes the ring, so the last item's Next is the first and the first item's Previous
            // is the last.
            curr._next = _sequence[0];
            curr._next._previous = curr;
        }
    }
}
