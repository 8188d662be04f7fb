namespace CalviTo.concurrent
{
    /// <summary>
    /// Represents an atomic double and performs atomic operation on it.
    /// </summary>
    public class AtomicDouble 
    {
        #region Private Members

        /// <summary>
        /// The double value stored by the object
        /// </summary>
        private double _value;

        /// <summary>
        /// Lock object for _value. A double is 64 bits, and the runtime only guarantees whole reads
        /// and writes up to the native word size, so the lock keeps each access whole.
        /// </summary>
        private object _lock = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        /// <param name="value">Initial double value of the object</param>
        /// 
        public AtomicDouble(double value)
        {
            this._value = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the value to the object
        /// </summary>
        /// 
        /// <param name="value">The value to set to the object</param>
        /// 
        public void SetValue(double value)
        {
            lock (_lock)
            {
                this._value = value;
            }
        }

        /// <summary>
        /// Read under the same lock as SetValue, so it never sees a half-written value.
        /// </summary>
        public double GetValue()
        {
            lock (_lock)
            {
                return this._value;
            }
        }

        #endregion
    }
}
