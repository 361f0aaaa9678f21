using System;

namespace Obmevel.Utils.Collections {
    /// <summary>
    /// This class implements a last-in, first-out stack of objects.
    /// </summary>
    public class Stack {

        #region Own Members

        /// <summary>
        /// Elements, the top last
        /// </summary>
        private Array _items;

        /// <summary>
        /// Size
        /// </summary>
        private int _size;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public Stack() {
            _items = new Array();
            _size = 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Size
        /// </summary>
        public int Size {
            get { return _size; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Push element on top
        /// </summary>
        /// <param name="value">Value</param>
        public void Push(object value) {
            if (_size < _items.Size)
                _items[_size] = value;
            else
                _items.Add(value);
            _size++;
        }

        /// <summary>
        /// Remove the top element
        /// </summary>
        /// <returns>Top element</returns>
        public object Pop() {
            _size--;
            object value = _items[_size];
            _items[_size] = null;
            return(value);
        }

        #endregion
    }
}
