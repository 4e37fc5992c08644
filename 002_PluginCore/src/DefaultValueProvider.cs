/*
 * Entity factory that builds instances through a public parameterless constructor and attaches
 * itself to them; Populate does nothing and Refresh resets values to default.
 */
using System;

internal sealed class DefaultValueProvider : EntityFactory
{
	public override T Create<T>()
	{
		T result = Activator.CreateInstance<T>();
		IEntity<T> entity = (IEntity<T>)((object)result);
		entity.Attach(this);
		return result;
	}

	public override void Populate<T>(IObjectSetting holder)
	{
	}

	public override void Refresh<T>(ref T value)
	{
		value = default(T);
	}
}
