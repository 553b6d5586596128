/*
 * Clears held objects, and hands one out through a ref parameter while returning its Type.
 */
using System;

public interface IDeferredReleaseObjects
{
    void Clear();

    Type GetObject(ref object obj);
}
