// Stand-in for XNA Framework 3.1: GameServiceContainer.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        private Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>Adding a type that is already there throws, as XNA does.</summary>
        public void AddService(Type type, object provider)
        {
            if (services.ContainsKey(type))
            {
                throw new ArgumentException("A service of this type is already present.", "type");
            }
            // A null provider is stored here; XNA throws ArgumentNullException for it.
            services.Add(type, provider);
        }

        public void RemoveService(Type type)
        {
            services.Remove(type);
        }

        public object GetService(Type serviceType)
        {
            object provider;
            services.TryGetValue(serviceType, out provider);
            return provider;
        }
    }
}
