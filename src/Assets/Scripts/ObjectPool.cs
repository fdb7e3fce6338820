/*
 * Reuses instances first-in, first-out: putBackObject queues one and takeObject returns the
 * oldest, or default(T) when the pool is empty, so callers must check the result.
 */
using System.Collections.Generic;

namespace AssemblyCSharp
{
	public class ObjectPool<T>
	{
		private Queue<T> objects = new Queue<T>();

		public ObjectPool()
		{

		}

		public bool poolIsEmpty()
		{
			return size() == 0;
		}

		public int size()
		{
			return objects.Count;
		}

		public T takeObject() 
		{
			if (!poolIsEmpty())
			{
				return objects.Dequeue();
			}
			return default(T);
		}

		public void putBackObject(T o)
		{
			objects.Enqueue(o);
		}

		public void clear()
		{
			objects.Clear();
		}

	}
}
