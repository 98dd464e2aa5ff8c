/*
 * Puts a value behind a getter and setter pair, read and written through Value.
 */
using System;

public sealed class CCRef<T>
{
	private readonly Func<T> getter;
	private readonly Action<T> setter;

	public CCRef(T val)
	{
		getter = () => val;
		setter = obj => val = obj;
	}

	public CCRef(Func<T> getter, Action<T> setter)
	{
		this.getter = getter;
		this.setter = setter;
	}

	public T Value
	{
		get { return getter(); }
		set { setter(value); }
	}
	
	public static CCRef<T> create(Func<T> getter, Action<T> setter)
	{
		return new CCRef<T>(getter, setter);
	}
	/// <summary>
	/// The ref argument is read once, so later writes change only the captured copy and not the
	/// caller's variable.
	/// </summary>
	public static CCRef<T> create(ref T val)
	{
		return new CCRef<T>(val);
	}

}
