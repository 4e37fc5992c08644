/*
 * Asynchronous loader contract: LoadAsync returns a task that completes with a T.
 */
using System.Threading.Tasks;

internal interface IAsyncProvider<T>
{
    Task<T> LoadAsync();
}
