/*
 * Evaluates a possibly multicast Func<bool> by calling each target in invocation order, combining
 * results with AND or OR and stopping at the first deciding result.
 */
using System;

public static class DelegateExtensions
{
	public enum TypeCheckBool
	{
		And = 0,
		Or = 1
	}

	public static bool Invoke(this Func<bool> func, TypeCheckBool check = TypeCheckBool.And)
	{

         switch (check)
        {
         case TypeCheckBool.And:
        	 return func.AndFuncInvoke();
         case TypeCheckBool.Or:
             return func.OrFuncInvoke();
         default:
        	 return true;
        }
	}

	public static bool AndFuncInvoke(this Func<bool> func)
	{
		// A null delegate counts as true for both AND and OR.
		if (func == null)
			return true;

		var arr = func.GetInvocationList();

		foreach (var item in arr)
		{

			// DynamicInvoke goes through reflection, so an exception from a target arrives wrapped
			// in TargetInvocationException.
			if (!(bool)item.DynamicInvoke())
				return false;
		}

		return true;
	}

	public static bool OrFuncInvoke(this Func<bool> func)
	{
		if (func == null)
			return true;

		var arr = func.GetInvocationList();

		foreach (var item in arr)
		{

			if ((bool)item.DynamicInvoke())
				return true;
		}

		return false;
	}
}
