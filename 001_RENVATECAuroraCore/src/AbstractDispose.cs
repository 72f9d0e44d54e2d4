using System;

namespace RENVATEC.Aurora.Core
{
    /// <summary>
    /// 释放资源模式：Dispose 释放托管与非托管资源（连接在此关闭 socket）
    /// </summary>
    public abstract class AbstractDispose : IDisposable
    {
        private bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose, or the finalizer running after one, returns here, so each release
            // method runs at most once.
            if (disposed) return;
            if (disposing)
            {
                DisposeManagedResource();
            }
            // Runs on both the Dispose and finalizer paths, while managed release runs only when
            // disposing.
            DisposeUNmanagedResource();
            disposed = true;
        }

        ~AbstractDispose()
        {
            Dispose(false);
        }

        /// <summary>
        /// 释放托管资源
        /// </summary>
        protected abstract void DisposeManagedResource();

        /// <summary>
        /// 释放非托管资源
        /// </summary>
        protected abstract void DisposeUNmanagedResource();
    }
}
