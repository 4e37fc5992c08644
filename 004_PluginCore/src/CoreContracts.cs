/*
 * Declares small contracts: a typed enumerable and enumerator built on a basic cursor with a
 * release step, a delegate taking a vector, arguments and weights, a value-to-string converter and
 * a name getter and setter pair.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;

internal interface ITypedEnumerable<T> : IResultProvider
{
    ITypedEnumerator<T> GetEnumerator();
}

internal interface IBasicEnumerator
{
    bool MoveNext();
    object Current();
    void Reset();
}

internal interface ITypedEnumerator<T> : IBasicEnumerator, IReleasable
{
    /// <summary>
    /// Hides the inherited Current, which returns object; code holding the IBasicEnumerator view
    /// still gets object. Current is a method here, not a property, so foreach can't consume these
    /// types and callers loop on MoveNext and call Current().
    /// </summary>
    new T Current();
}

internal interface IReleasable
{
    void Release();
}

internal delegate object ParameterInvoker(Vector3 context, object[] arguments, float[] weights);

internal interface IDataConverter<T>
{
    string Serialize(T value);
    T Deserialize(object value);
}

internal interface INamedItem
{
    string GetName();
    void SetName(string name);
}

