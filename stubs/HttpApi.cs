// Stand-in for the HTTP Server API (httpapi.dll, HTTP.sys) over the framework's HttpListener: a
// request queue is a listener, and a received request waits under its id until its response is
// sent.
using System;
using System.Collections.Generic;
using System.Net;

internal partial class Module1
{
    private static readonly Dictionary<ulong, HttpListenerContext> pendingRequests = new Dictionary<ulong, HttpListenerContext>();
    private static ulong lastRequestId;

    internal static unsafe uint HttpCreateHttpHandle(int* pReqQueueHandle, uint Reserved)
    {
        *pReqQueueHandle = NewHandle(new HttpListener());
        return 0u;
    }

    internal static unsafe uint HttpAddUrl(int ReqQueueHandle, char* pFullyQualifiedUrl, void* pReserved)
    {
        HttpListener listener = (HttpListener)HandleTarget(ReqQueueHandle);
        listener.Prefixes.Add(new string(pFullyQualifiedUrl));
        listener.Start();
        return 0u;
    }

    internal static unsafe uint HttpRemoveUrl(int ReqQueueHandle, char* pFullyQualifiedUrl)
    {
        ((HttpListener)HandleTarget(ReqQueueHandle)).Prefixes.Remove(new string(pFullyQualifiedUrl));
        return 0u;
    }

    /// <summary>
    /// Waits for the next request and writes its id at offset 16 of the buffer, where HTTP_REQUEST
    /// keeps it. Once the queue is closed it returns 995 (ERROR_OPERATION_ABORTED).
    /// </summary>
    internal static unsafe uint HttpReceiveHttpRequest(int ReqQueueHandle, ulong RequestId, uint Flags, void* pRequestBuffer, uint RequestBufferLength, uint* pBytesReceived, void* pOverlapped)
    {
        HttpListenerContext context;
        try
        {
            context = ((HttpListener)HandleTarget(ReqQueueHandle)).GetContext();
        }
        catch (Exception)
        {
            return 995u;
        }
        lock (pendingRequests)
        {
            lastRequestId++;
            pendingRequests[lastRequestId] = context;
            *(ulong*)((nint)pRequestBuffer + 16) = lastRequestId;
        }
        return 0u;
    }

    /// <summary>
    /// Answers the request with the status code at offset 8 of HTTP_RESPONSE.
    /// </summary>
    internal static unsafe uint HttpSendHttpResponse(int ReqQueueHandle, ulong RequestId, uint Flags, void* pHttpResponse, void* pCachePolicy, uint* pBytesSent, void* pReserved1, uint Reserved2, void* pOverlapped, void* pLogData)
    {
        HttpListenerContext context;
        lock (pendingRequests)
        {
            context = pendingRequests[RequestId];
            pendingRequests.Remove(RequestId);
        }
        context.Response.StatusCode = *(ushort*)((nint)pHttpResponse + 8);
        context.Response.Close();
        return 0u;
    }

    internal static uint HttpTerminate(uint Flags, int pReserved)
    {
        return 0u;
    }
}
