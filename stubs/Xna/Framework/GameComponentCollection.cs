// Stand-in for XNA Framework 3.1: GameComponentCollection and its event arguments.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    public class GameComponentCollectionEventArgs : EventArgs
    {
        private IGameComponent gameComponent;

        public GameComponentCollectionEventArgs(IGameComponent gameComponent) { this.gameComponent = gameComponent; }

        public IGameComponent GameComponent { get { return gameComponent; } }
    }

    /// <summary>
    /// Replacing an item by index is not overridden here, so it raises no event; XNA throws
    /// NotSupportedException instead.
    /// </summary>
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        public event EventHandler<GameComponentCollectionEventArgs> ComponentAdded;
        public event EventHandler<GameComponentCollectionEventArgs> ComponentRemoved;

        /// <summary>Loading screens draw from a second thread: the list changes and copies are locked, the events are raised outside.</summary>
        private readonly object sync = new object();

        /// <summary>
        /// Not in XNA, whose collection takes no lock: it gives a locked copy for the drawing
        /// thread.
        /// </summary>
        internal IGameComponent[] Snapshot()
        {
            lock (sync)
            {
                IGameComponent[] items = new IGameComponent[Count];
                CopyTo(items, 0);
                return items;
            }
        }

        protected override void InsertItem(int index, IGameComponent item)
        {
            if (IndexOf(item) != -1)
            {
                throw new ArgumentException("Cannot add the same game component to a game component collection multiple times.");
            }
            lock (sync)
            {
                base.InsertItem(index, item);
            }
            if (item != null && ComponentAdded != null)
            {
                ComponentAdded(this, new GameComponentCollectionEventArgs(item));
            }
        }

        protected override void RemoveItem(int index)
        {
            IGameComponent item;
            lock (sync)
            {
                item = this[index];
                base.RemoveItem(index);
            }
            if (item != null && ComponentRemoved != null)
            {
                ComponentRemoved(this, new GameComponentCollectionEventArgs(item));
            }
        }

        protected override void ClearItems()
        {
            IGameComponent[] items;
            lock (sync)
            {
                items = Snapshot();
                base.ClearItems();
            }
            foreach (IGameComponent item in items)
            {
                if (item != null && ComponentRemoved != null)
                {
                    ComponentRemoved(this, new GameComponentCollectionEventArgs(item));
                }
            }
        }
    }
}
