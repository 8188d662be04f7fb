#region NameSpaces


#endregion

namespace CalviTo.concurrent
{
    /// <summary>
    /// Represents an atomic boolean and performs atomic operation on it.
    /// </summary>
    public class AtomicBool
    {
        #region Private Members

        /// <summary>
        /// The boolean value stored by the object
        /// </summary>
        private bool _value;

        /// <summary>
        /// Private lock object guarding _value. Every read and write takes it, and no outside code
        /// can lock on it.
        /// </summary>
        private object _lock = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        /// <param name="value">Initial boolean value of the object</param>
        /// 
        public AtomicBool(bool value)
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
        public void SetValue(bool value)
        {
            lock(_lock)
            {
                this._value = value;
            }            
        }

        /// <summary>
        /// Reads under the same lock as SetValue, so a reader sees the latest completed write.
        /// </summary>
        public bool GetValue()
        {
            lock(_lock)
            {
                return this._value;
            }            
        }

        #endregion
    }
}
