/*
 * A ScrollView with three flags for drag start, drag end and deceleration end, each paired with an
 * event; assigning a flag raises its event, then stores the value.
 */
using System;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    /*  define custom CustomScrollView */
    public class CustomScrollView : ScrollView
    {

        /*  define global variables  */
        public bool _DraggingStarted;
        public bool _DraggingEnded;
        public bool _DecelerationEnded;

        public bool DraggingStarted
        {
            get
            {
                return _DraggingStarted;
            }
            set
            {
                // With no subscriber the assignment is ignored and the getter keeps its earlier
                // value.
                if (this.DraggingStartedEvent != null)
                {
                    // Handlers run before the field changes, so reading DraggingStarted inside one
                    // gives the previous value; arguments are null.
                    this.DraggingStartedEvent(this, null);
                    this._DraggingStarted = value;

                }
            }
        }

        public event EventHandler DraggingStartedEvent;

        public bool DraggingEnded
        {
            get
            {
                return _DraggingEnded;
            }
            set
            {
                if (this.DraggingEndedEvent != null)
                {
                    // Same order: handlers first, then the field.
                    this.DraggingEndedEvent(this, null);
                    this._DraggingEnded = value;

                }
            }
        }

        public event EventHandler DraggingEndedEvent;

        public bool DecelerationEnded
        {
            get
            {
                return _DecelerationEnded;
            }
            set
            {
                if (this.DecelerationEndedEvent != null)
                {
                    // Handlers get null event arguments, so must not dereference them.
                    this.DecelerationEndedEvent(this, null);
                    this._DecelerationEnded = value;

                }
            }
        }

        /// <summary>
        /// A subscription here is what lets DecelerationEnded take new values.
        /// </summary>
        public event EventHandler DecelerationEndedEvent;

    }
}
