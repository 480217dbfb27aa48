using System.Collections.Generic;

namespace UtilityLib
{
	/// <summary>
	/// Lame class used only to hopefully soften up the garbage collector a bit...not sure if really does much for Xbox.
	/// </summary>
	
	public sealed class MemoryPool<T> : System.Collections.Generic.Stack<T> where T : new()
	{
		public MemoryPool() : base()
		{
		}

		/// <summary>
		/// Fills the stack with size items up front. Value types get default(T), reference types a
		/// new T().
		/// </summary>
		public MemoryPool(int size) : base(size)
		{
			for (int i = 0; i < size; i++)
			{
				T defaultT; 
				if (typeof(T).IsValueType) 
				{
					defaultT = default(T);
				}
				else
				{
					defaultT = new T();
				}
			
				// Pre-create 
				this.Push(defaultT);
			}
		}

		/// <summary>
		/// An empty pool builds a fresh item instead of failing. The pool only grows through
		/// Return.
		/// </summary>
		public T Get()
		{
			if (this.Count>0)
			{
				return this.Pop();
			}
			else
			{
				if (typeof(T).IsValueType)
				{
					return default(T);
				}
				else
				{
					return new T();
				}
			}
		}

		/// <summary>
		/// Duplicates are not checked, so returning an item twice hands it out twice.
		/// </summary>
		public void Return(T item)
		{
			this.Push(item);
		}
	}
}
