// Stand-in for the host's framework UC.Common: the access token and the async lock.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace UC.Common.Core
{
    /// <summary>An OAuth access token, as the host's sign-in hands it on.</summary>
    public class AccessToken
    {
        public AccessToken(string token) { Token = token; }

        public string Token { get; }
    }

    /// <summary>A value that is only read or replaced under one async lock.</summary>
    public class AsyncLocked<T> where T : class
    {
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);
        private T _value;

        public AsyncLocked(T value = null) { _value = value; }

        public Task ReaderLock(Func<T, Task> action, bool throwIfNull)
            => ReaderLockForResult(async v => { await action(v); return true; }, throwIfNull);

        public async Task<R> ReaderLockForResult<R>(Func<T, Task<R>> action, bool throwIfNull)
        {
            await _lock.WaitAsync();
            try
            {
                if (throwIfNull && _value == null)
                {
                    throw new InvalidOperationException($"No {typeof(T).Name} is held.");
                }
                return await action(_value);
            }
            finally
            {
                _lock.Release();
            }
        }

        public Task UpdateObject(Func<T, Task<T>> update)
            => UpdateObjectForResult<bool>(async v => Tuple.Create(true, await update(v)), null);

        /// <summary>Stores Item2 of the update's result and returns Item1.</summary>
        public async Task<R> UpdateObjectForResult<R>(Func<T, Task<Tuple<R, T>>> update, TimeSpan? timeout)
        {
            if (!await _lock.WaitAsync(timeout ?? Timeout.InfiniteTimeSpan))
            {
                throw new TimeoutException();
            }
            try
            {
                var result = await update(_value);
                _value = result.Item2;
                return result.Item1;
            }
            finally
            {
                _lock.Release();
            }
        }
    }
}
