// .NET 5+ members the code calls that neither net48 nor the Polyfill package has, in the call forms
// the code uses (C# 14 extension members). Included in every project by Directory.Build.props.
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Sockets;

namespace System.Collections.ObjectModel
{
    internal static class ReadOnlyCollectionPolyfill
    {
        extension<T>(ReadOnlyCollection<T>)
        {
            public static ReadOnlyCollection<T> Empty => EmptyHolder<T>.Collection;
        }

        extension<TKey, TValue>(ReadOnlyDictionary<TKey, TValue>)
        {
            public static ReadOnlyDictionary<TKey, TValue> Empty => EmptyHolder<TKey, TValue>.Dictionary;
        }

        private static class EmptyHolder<T>
        {
            internal static readonly ReadOnlyCollection<T> Collection = new([]);
        }

        private static class EmptyHolder<TKey, TValue>
        {
            internal static readonly ReadOnlyDictionary<TKey, TValue> Dictionary = new(new Dictionary<TKey, TValue>());
        }
    }
}

namespace System.Net.Http
{
    internal enum HttpRequestError
    {
        Unknown = 0,
        ConnectionError = 2,
    }

    internal static class HttpRequestExceptionPolyfill
    {
        /// <summary>
        /// A refused connection is an HttpRequestException around a SocketException under Mono,
        /// and around a WebException with the ConnectFailure status on .NET Framework.
        /// </summary>
        extension(HttpRequestException exception)
        {
            public HttpRequestError HttpRequestError => exception.InnerException is SocketException or WebException { Status: WebExceptionStatus.ConnectFailure }
                ? HttpRequestError.ConnectionError
                : HttpRequestError.Unknown;
        }
    }
}
