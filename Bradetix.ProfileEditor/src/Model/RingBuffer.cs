using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Bradetix.ProfileEditor.Model
{
    /// <summary>
    /// A fixed ring of doubles that overwrites its oldest values. Unwritten slots hold the fill
    /// value. It enumerates oldest first, so a chart bound to it draws from left to right, and
    /// each public call that changes its contents raises one CollectionChanged Reset.
    /// </summary>
    public class RingBuffer : IEnumerable<double>, INotifyCollectionChanged
    {
        public class ItemsRemovedEventArgs : EventArgs
        {
            public int ItemsRemoved { get; private set; }

            public ItemsRemovedEventArgs(int itemsRemoved)
            {
                ItemsRemoved = itemsRemoved;
            }
        }

        /// <summary>
        /// Raised once per add when values were overwritten, with how many.
        /// </summary>
        public event EventHandler<ItemsRemovedEventArgs> OldestElementRemovedEvent;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public RingBuffer(int size, double fillValue)
        {
            m_fillValue = fillValue;
            m_data = new double[size];
            Fill();
        }

        public int MaxSize
        {
            get { return m_data.Length; }
        }

        /// <summary>
        /// Slots written since Clear; stays at MaxSize once the ring rolls.
        /// </summary>
        public int BufferWritePosition
        {
            get { return m_count; }
        }

        public void AddData(double value)
        {
            AddRange(new double[] { value });
        }

        public void AddRange(IEnumerable<double> values)
        {
            Add(values);
            NotifyCollectionReset();
        }

        public void Clear()
        {
            Fill();
            NotifyCollectionReset();
        }

        private void Add(IEnumerable<double> values)
        {
            int removed = 0;
            foreach (double value in values)
            {
                if (m_count == MaxSize)
                    ++removed;
                else
                    ++m_count;
                m_data[m_head] = value;
                m_head = (m_head + 1) % MaxSize;
            }

            EventHandler<ItemsRemovedEventArgs> handler = OldestElementRemovedEvent;
            if (removed > 0 && handler != null)
                handler(this, new ItemsRemovedEventArgs(removed));
        }

        private void Fill()
        {
            for (int i = 0; i < m_data.Length; ++i)
                m_data[i] = m_fillValue;
            m_head = 0;
            m_count = 0;
        }

        /// <summary>
        /// Keeps the newest values that fit into the new size.
        /// </summary>
        public void Resize(int size)
        {
            List<double> newest = Newest(Math.Min(m_count, size));
            m_data = new double[size];
            Fill();
            Add(newest);
            NotifyCollectionReset();
        }

        /// <summary>
        /// Replaces the contents with the source's values from index from (oldest is 0) up to, not
        /// including, index to, converted from the source unit and rounded to the digits.
        /// </summary>
        public void CopyFrom(RingBuffer source, int from, int to, UnitId sourceUnit, UnitId targetUnit, int digits)
        {
            List<double> values = new List<double>();
            for (int i = from; i < to; ++i)
                values.Add(Math.Round(UnitConverter.ConvertValue(source[i], sourceUnit, targetUnit), digits));
            Fill();
            Add(values);
            NotifyCollectionReset();
        }

        /// <summary>
        /// Converts every stored value into the new unit, rounded to the digits.
        /// </summary>
        public void OnUnitChanged(UnitId oldUnit, UnitId newUnit, int digits)
        {
            for (int i = 0; i < m_data.Length; ++i)
                m_data[i] = Math.Round(UnitConverter.ConvertValue(m_data[i], oldUnit, newUnit), digits);
            NotifyCollectionReset();
        }

        public IEnumerator<double> GetEnumerator()
        {
            for (int i = 0; i < MaxSize; ++i)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Index 0 is the oldest value once the ring has rolled, else the first slot.
        /// </summary>
        private double this[int index]
        {
            get { return m_data[((m_count == MaxSize ? m_head : 0) + index) % MaxSize]; }
        }

        private void NotifyCollectionReset()
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
                handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private List<double> Newest(int count)
        {
            List<double> values = new List<double>();
            for (int i = m_count - count; i < m_count; ++i)
                values.Add(this[i]);
            return values;
        }

        private readonly double m_fillValue;
        private double[] m_data;
        private int m_head;
        private int m_count;
    }
}
