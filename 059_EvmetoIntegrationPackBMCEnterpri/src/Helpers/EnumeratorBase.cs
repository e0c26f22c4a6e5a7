namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Helpers
{
    using System.Collections.Generic;

    /// <summary>
    /// Base IEnumerator Class
    /// </summary>
    /// <typeparam name="T">Type of the enumerated items.</typeparam>
    public abstract class EnumeratorBase<T> : IEnumerator<T>
    {
        // Enumerators are positioned before the first element
        // until the first MoveNext() call.
        private int _position = -1;
        /// <summary>
        /// Number of items the enumerator walks; MoveNext stops once the position reaches this
        /// count, so zero or a negative value yields no items at all.
        /// </summary>
        private readonly int _maxCount = 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="maxCount">Number of items to enumerate.</param>
        protected EnumeratorBase(int maxCount)
        {
            _maxCount = maxCount;
        }

        /// <summary>
        /// Zero-based index.
        /// </summary>
        protected int Position
        {
            get { return _position; }
        }

        /// <summary>
        /// Move to the next item in the collection.
        /// </summary>
        /// <returns><c>True</c> while the position is within the collection.</returns>
        public bool MoveNext()
        {
            // The position is advanced before the bound check, so after the last item it ends at
            // _maxCount and stays one past the end; Current must not be read once MoveNext has
            // returned false.
            _position++;
            return (_position < _maxCount);
        }
        
        /// <summary>
        /// Resets the index.
        /// </summary>
        public void Reset()
        {
            // Back to -1 rather than 0 so that the next MoveNext lands on the first item again.
            _position = -1;
        }

        /// <summary>
        /// Returns the current item in the list.
        /// </summary>
        public abstract T Current { get; }
        object System.Collections.IEnumerator.Current { get { return Current; } }

        /// <summary>
        /// Releases the enumerator.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Nothing here needs finalizing; a subclass that holds resources releases them in
            // Dispose(bool).
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Override this Method to Dispose of your Inherited Class.
        /// </summary>
        /// <param name="disposing">Boolean flag to tell whether to dispose of the resource or not.</param>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
