using System;
using Boo.Lang;

/// <summary>
/// A launch method taking the target categories and the launch type, called with both.
/// </summary>
public class LaunchCallable : ICallable
{
	private readonly Action<object, WeaponTypes> method;

	public LaunchCallable(Action<object, WeaponTypes> method)
	{
		this.method = method;
	}

	public object Call(object[] args)
	{
		method(args[0], (WeaponTypes)args[1]);
		return null;
	}
}
