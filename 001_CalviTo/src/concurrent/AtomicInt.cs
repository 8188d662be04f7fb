namespace CalviTo.concurrent
{
    /// <summary>
    /// Represents an atomic integer and performs atomic operation on it.
    /// </summary>
    public class AtomicInt 
    {
        #region Private Members

        /// <summary>
        /// The integer value stored by the object
        /// </summary>
        private int _value;

        /// <summary>
        /// Lock guarding _value. Only plain get and set are offered, so a read followed by a set
        /// from outside is two separate lock sections, not one step.
        /// </summary>
        private object _lock = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        /// <param name="value">Initial integer value of the object</param>
        /// 
        public AtomicInt(int value)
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
        public void SetValue(int value)
        {
            lock (_lock)
            {
                this._value = value;
            }
        }

        /// <summary>
        /// Returns the value under the same lock as SetValue.
        /// </summary>
        public int GetValue()
        {
            lock (_lock)
            {
                return this._value;
            }
        }
        
        #endregion
    }
}
