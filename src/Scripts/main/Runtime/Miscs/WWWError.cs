/*
 * Wraps an exception from a web request and classifies it. The HTTP status checks apply only to a
 * WWWErrorException; for any other exception they return false, -1 or HttpStatusCode.Unused.
 */
using System.Net;
using UniRx;
using UnityEngine;
using System;

public class WWWError {
	public Exception ex;
	public string message;

	public WWWError(Exception ex) {
		this.ex = ex;
		// message holds the stack trace, not the exception's message.
		this.message = ex.StackTrace;
	}

	public bool WWW_IsWWWError() {
		if (ex is WWWErrorException) {
			return true;
		}
		return false;
	}

	public bool WWW_IsTimeout() {
		if (ex is TimeoutException) {
			return true;
		}

		if (WWW_IsWWWError()) {
			// A timeout means a TimeoutException or an HTTP 408 or 504 response.
			return WWW_GetHttpStatusCode() == HttpStatusCode.RequestTimeout || WWW_GetHttpStatusCode() == HttpStatusCode.GatewayTimeout;
		}

		return false;
	}

	public bool WWW_IsOK() {
		return WWW_IsWWWError() && WWW_GetHttpStatusCode() == HttpStatusCode.OK;
	}

	public bool WWW_IsOffline() {
		// Offline means a WWW error that arrived with no response at all.
		return WWW_IsWWWError() && !((WWWErrorException)ex).HasResponse;
	}

	public bool WWW_IsNotFound() {
		return WWW_IsWWWError() && WWW_GetHttpStatusCode() == HttpStatusCode.NotFound;
	}

	public bool WWW_IsInternalServerError() {
		return WWW_IsWWWError() && WWW_GetHttpStatusCode() == HttpStatusCode.InternalServerError;
	}

	public int WWW_GetStatusCode() {
		if (WWW_IsWWWError()) {
			return (int)((WWWErrorException)ex).StatusCode;
		}

		return -1;
	}

	public HttpStatusCode WWW_GetHttpStatusCode() {
		if (WWW_IsWWWError()) {
			return ((WWWErrorException)ex).StatusCode;
		}

		return HttpStatusCode.Unused;
	}
}
