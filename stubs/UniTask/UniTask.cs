// Stand-in for Cysharp UniTask: awaitables whose continuations run on the engine stand-in's frame loop.
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    /// <summary>The outcome of one task, with the continuations that wait for it.</summary>
    internal sealed class Promise
    {
        private Action continuation;
        public bool IsCompleted { get; private set; }
        public Exception Error { get; private set; }

        public void Complete(Exception error = null)
        {
            if (IsCompleted) return;
            IsCompleted = true;
            Error = error;
            var next = continuation;
            continuation = null;
            next?.Invoke();
        }

        /// <summary>
        /// Any number of continuations may wait here, and a finished promise can be awaited again,
        /// unlike UniTask, whose tasks may be awaited only once.
        /// </summary>
        public void OnCompleted(Action action)
        {
            if (IsCompleted) action();
            else continuation += action;
        }

        /// <summary>Writes any error but a cancellation to the log.</summary>
        public void Forget() => OnCompleted(() =>
        {
            if (Error != null && !(Error is OperationCanceledException)) Debug.LogException(Error);
        });
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        internal readonly Promise promise;

        internal UniTask(Promise promise) { this.promise = promise; }

        public Awaiter GetAwaiter() => new Awaiter(promise);

        public void Forget() => promise?.Forget();

        /// <summary>Resumes on the next frame; throws OperationCanceledException if the token was cancelled by then.</summary>
        public static YieldAwaitable Yield() => new YieldAwaitable(default);

        public static YieldAwaitable Yield(CancellationToken cancellationToken) => new YieldAwaitable(cancellationToken);

        /// <summary>Resumes once that much game time has passed.</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan)
        {
            var promise = new Promise();
            EngineLoop.After(delayTimeSpan.TotalSeconds, () => promise.Complete());
            return new UniTask(promise);
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly Promise promise;
            internal Awaiter(Promise promise) { this.promise = promise; }
            public bool IsCompleted => promise == null || promise.IsCompleted;

            public void GetResult()
            {
                if (promise?.Error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(promise.Error).Throw();
            }

            public void OnCompleted(Action continuation) => promise.OnCompleted(continuation);
            public void UnsafeOnCompleted(Action continuation) => promise.OnCompleted(continuation);
        }
    }

    public readonly struct YieldAwaitable
    {
        private readonly CancellationToken token;
        internal YieldAwaitable(CancellationToken token) { this.token = token; }

        public Awaiter GetAwaiter() => new Awaiter(token);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly CancellationToken token;
            internal Awaiter(CancellationToken token) { this.token = token; }
            public bool IsCompleted => false;
            public void GetResult() => token.ThrowIfCancellationRequested();
            public void OnCompleted(Action continuation) => EngineLoop.NextFrame(continuation);
            public void UnsafeOnCompleted(Action continuation) => EngineLoop.NextFrame(continuation);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        internal readonly Promise promise;
        internal UniTaskVoid(Promise promise) { this.promise = promise; }
        public void Forget() => promise?.Forget();
    }

    public static class UnityAsyncExtensions
    {
        /// <summary>Completes when the load is done.</summary>
        public static UniTask ToUniTask(this AsyncOperation asyncOperation, IProgress<float> progress = null,
            CancellationToken cancellationToken = default)
        {
            // The progress argument is never reported to, and the token is checked only once the
            // operation finishes, unlike UniTask's ToUniTask, which reports progress and checks
            // for cancellation each frame.
            var promise = new Promise();
            if (asyncOperation.isDone) promise.Complete();
            else asyncOperation.finish += _ => promise.Complete(cancellationToken.IsCancellationRequested
                ? new OperationCanceledException(cancellationToken) : null);
            return new UniTask(promise);
        }
    }
}
