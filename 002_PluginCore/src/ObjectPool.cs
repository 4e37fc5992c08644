/*
 * Keeps a locked queue of reusable T instances: GetObject dequeues one if any are waiting,
 * otherwise builds a new one, and SetObject puts an instance back.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

#pragma warning disable 8632

internal sealed class ObjectPool<T> : IObjectSetting
    where T : class, IEntity<T>, new()
{
    Queue<T> objlist = new Queue<T>();

    /// <summary>
    /// A compiled parameterless-constructor delegate is built once per closed type T.
    /// </summary>
    static readonly Func<T> Creator = Expression.Lambda<Func<T>>(Expression.New(typeof(T))).Compile();

    public object GetObject()
    {
        lock (objlist)
        {
            if (objlist.Count > 0)
            {
                return objlist.Dequeue();
            }
        }
        // Creation happens outside the lock, so only the queue access is serialized.
        return Creator();
    }

    public void SetObject(object o)
    {
        lock (objlist)
        {
            // The argument is cast with `as`, so anything that is not a T is queued as null.
            objlist.Enqueue(o as T);
        }
    }
}
#pragma warning restore 8632
