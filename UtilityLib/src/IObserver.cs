namespace UtilityLib
{
    /// <summary>
    /// Observer of an ObserverSubject; told whenever the subject's state is set.
    /// </summary>
    public interface IObserver
    {
        void UpdateObserverState(ObserverSubject observerSubject);
    }
}
