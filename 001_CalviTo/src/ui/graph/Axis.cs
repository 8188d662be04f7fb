/*
 * Holds the range of a graph axis and reports changes. Setting either bound marks the axis as
 * configured by hand and raises AxisChangedEv with the axis itself as both sender and argument,
 * even when the value does not change.
 */
using System;

namespace CalviTo.ui.graph
{
    public class Axis
    {
        private double _minValue;
        private double _maxValue;

        public Axis()
        {
            // Both bounds start at 0, and the axis starts as not configured by hand.
            ManuallyConfigured = false;
            _minValue = 0.0;
            _maxValue = 0.0;
        }

        internal event EventHandler<Object> AxisChangedEv;

        internal bool ManuallyConfigured { get; set; }

        public double MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                ManuallyConfigured = true;
                AxisChangedEv?.Invoke(this, this);
            }
        }

        public double MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                ManuallyConfigured = true;
                AxisChangedEv?.Invoke(this, this);
            }
        }
    }
}
