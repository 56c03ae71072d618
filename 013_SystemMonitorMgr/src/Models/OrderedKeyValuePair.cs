/*
 * Bindable row holding a label, a value and an Order number used to sort rows. The properties
 * notify through SetProperty, but the constructors write the backing fields directly and so raise
 * no notifications.
 */
using Prism.Mvvm;
using System;

namespace SystemMonitorMgr.Models
{
    public class OrderedKeyValuePair : BindableBase, IComparable
    {
        private int _order;
        public int Order
        {
            get { return _order; }
            set { SetProperty(ref _order, value); }
        }
        private string _key;
        public string Key
        {
            get { return _key; }
            set { SetProperty(ref _key, value); }
        }
        private string _value;
        public string Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        public OrderedKeyValuePair(int order, string key, string value)
        {
            _order = order;
            _key = key;
            _value = value;
        }

        /// <summary>
        /// Order defaults to 0.
        /// </summary>
        public OrderedKeyValuePair(string key, string value)
        {
            _order = 0;
            _key = key;
            _value = value;
        }

        /// <summary>
        /// Sorts by Order ascending, so orders 1 against 3 give -1 and equal orders give 0. An
        /// object whose runtime type is not exactly OrderedKeyValuePair, including a subclass,
        /// compares as -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj.GetType() == typeof(OrderedKeyValuePair))
            {
                var compareKVP = obj as OrderedKeyValuePair;

                if (compareKVP == null)
                    return -1;
                if (_order < compareKVP.Order)
                    return -1;
                if (_order == compareKVP.Order)
                    return 0;
                if (_order > compareKVP.Order)
                    return 1;

            }

            return -1;
        }
    }
}
