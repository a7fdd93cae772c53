#region

using System;

#endregion

namespace Quadarix.Mobile.Core
{
    /// <summary>
    /// Event args for when an int value is used
    /// </summary>
    public class IntEventArgs : EventArgs
    {
        /// <summary>
        /// Integer payload for events that carry a single number.
        /// </summary>
        public int Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Event args for when a table cell is clicked
    /// </summary>
    public class TableClickEventArgs : EventArgs
    {
        /// <summary>
        /// Column where the table cell was clicked
        /// </summary>
        public int Column
        {
            // Column index of the clicked cell.
            get;
            set;
        }
        /// <summary>
        /// Row where the table cell was clicked
        /// </summary>
        public int Row
        {
            // Row index of the clicked cell.
            get;
            set;
        }

    }

    /// <summary>
    /// Event args for when an increment is made
    /// </summary>
    public class IncrementEventArgs : EventArgs
    {
        /// <summary>
        /// Position where the increment button is clicked
        /// </summary>
        public int Position
        {
            // Position of the row whose increment button was clicked.
            get;
            set;
        }
        /// <summary>
        /// Column where the increment button is clicked
        /// </summary>
        public int Column
        {
            // Column that received the increment.
            get;
            set;
        }
    }

    /// <summary>
    /// Event args for when a decrement is made
    /// </summary>
    public class DecrementEventArgs : EventArgs
    {
        /// <summary>
        /// Position where the decrement button is clicked
        /// </summary>
        public int Position
        {
            // Position of the row whose decrement button was clicked.
            get;
            set;
        }
        /// <summary>
        /// Column where the decrement button is clicked
        /// </summary>
        public int Column
        {
            // Column that received the decrement.
            get;
            set;
        }
    }

    /// <summary>
    /// Event args for when text is changed
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Position where the text is changed
        /// </summary>
        public int Position
        {
            // Position of the edited field.
            get;
            set;
        }
        /// <summary>
        /// Column where the text is changed
        /// </summary>
        public int Column
        {
            // Column of the edited field.
            get;
            set;
        }
        /// <summary>
        /// Value the text  has changed to
        /// </summary>
        public string Value
        {
            // Raw text as entered; no parsing or validation happens here.
            get;
            set;
        }
    }

    /// <summary>
    /// Event args for when a date and time is used
    /// </summary>
    public class DateTimeEventArgs : EventArgs
    {
        /// <summary>
        /// Date and time carried by the event.
        /// </summary>
        public DateTime Value
        {
            get;
            set;
        }

    }
}
