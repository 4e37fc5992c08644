/*
 * Contract for any source that produces one result of type T asynchronously, through a Task.
 */
using System.Threading.Tasks;

internal interface IAsyncResultSource<T>
{
    Task<T> GetResultAsync();
}
