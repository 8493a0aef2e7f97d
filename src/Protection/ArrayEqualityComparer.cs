using System.Collections.Generic;

namespace Protection
{
	/// <summary>
	/// Compares arrays by their elements, so two arrays built separately from the same bytes are
	/// the same dictionary key.
	/// </summary>
	public class ArrayEqualityComparer<T> : IEqualityComparer<T[]>
	{
		private static readonly EqualityComparer<T> elementComparer = EqualityComparer<T>.Default;

		public bool Equals(T[] x, T[] y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}

			if (x == null || y == null || x.Length != y.Length)
			{
				return false;
			}

			for (int i = 0; i < x.Length; i++)
			{
				if (!elementComparer.Equals(x[i], y[i]))
				{
					return false;
				}
			}

			return true;
		}

		public int GetHashCode(T[] obj)
		{
			unchecked
			{
				int hash = 17;
				foreach (T item in obj)
				{
					hash = hash * 31 + elementComparer.GetHashCode(item);
				}

				return hash;
			}
		}
	}
}
