using System;
using Boo.Lang;

/// <summary>
/// The callables Boo generates for method references, by the method's signature.
/// </summary>
public static class CompilerGenerated
{
	/// <summary>
	/// A method with no arguments.
	/// </summary>
	public class cn : ActionCallable
	{
		public cn(Action method) : base(method) {}
	}

	/// <summary>
	/// A method taking the target categories and the launch type, called with both.
	/// </summary>
	public class co : ICallable
	{
		private readonly Action<object, WeaponTypes> method;

		public co(Action<object, WeaponTypes> method)
		{
			this.method = method;
		}

		public object Call(object[] args)
		{
			method(args[0], (WeaponTypes)args[1]);
			return null;
		}
	}
}
