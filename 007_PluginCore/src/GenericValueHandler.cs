/*
 * Builds a T with its parameterless constructor and hands it this repository; saving does nothing,
 * and refreshing resets the item to default.
 */
using System;

internal sealed class GenericValueHandler : EntityRepository
{
	public override T LoadEntity<T>()
	{
		T result = Activator.CreateInstance<T>();
		((IRepositoryBacked<T>)(object)result).ApplyRepository(this);
		return result;
	}

	public override void SaveEntity<T>(IEntityHolder holder)
	{
	}

	public override void RefreshEntity<T>(ref T item)
	{
		item = default(T);
	}
}
