using System.Collections.Generic;

namespace UtilityLib
{
    /// <summary>
    /// Subject of the observer pattern. Setting IsActiveObserverState tells every attached
    /// observer through UpdateObserverState.
    /// </summary>
    public class ObserverSubject
    {
        List<IObserver> observers = new List<IObserver>();
        bool isActiveObserverState;

        /// <summary>
        /// Adds an observer; an observer attached twice is told twice.
        /// </summary>
        public void Attach(IObserver observer)
        {
            observers.Add(observer);
        }

        /// <summary>
        /// Each write, changed or not, calls UpdateObserverState(this) on every attached observer.
        /// </summary>
        public bool IsActiveObserverState
        {
            get
            {
                return isActiveObserverState;
            }
            set
            {
                isActiveObserverState = value;
                foreach (IObserver observer in observers)
                {
                    observer.UpdateObserverState(this);
                }
            }
        }
    }
}
