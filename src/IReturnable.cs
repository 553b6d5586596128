/*
 * Lets an object receive where it returns to, either a keyed returner or a Predicate callback.
 */
using System;

public interface IReturnableByKey<U,T>
{
    void SetPool(IReturnObjectByKey<U,T> ret);
}

public interface IReturnable<T>
{
    void SetPool(Predicate<T> ret);
}
