using System;

namespace Norvetor.Common.Factories
{
	/// <summary>
	/// Makes and holds the one instance of a class through its non-public constructor.
	/// </summary>
	internal abstract class SingletonFactory<T> where T : class
	{
		private static readonly object instanceLock = new object();
		private static T instance;

		/// <summary>
		/// Creation happens inside the lock so concurrent first calls all get the same instance.
		/// </summary>
		internal static T GetInstance()
		{
			lock (instanceLock)
			{
				if (instance == null)
				{
					// The true argument allows a non-public constructor, so T can keep its
					// constructor private.
					instance = (T)Activator.CreateInstance(typeof(T), true);
				}
				return instance;
			}
		}

		/// <summary>
		/// Drops the instance, the next call of GetInstance makes a new one.
		/// </summary>
		internal static void Invalidate()
		{
			lock (instanceLock)
			{
				instance = null;
			}
		}
	}
}
