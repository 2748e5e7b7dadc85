/*
 * Carries the outcome of one ad attempt.
 */
using System;

namespace Fentaza.Dreamscapes
{
	public class AdsResult
	{
		public bool? Cancelled { get; set; }

		public AdsShowResult AdsShowResult = AdsShowResult.NONE;
		public Exception Error = null;

		/// <summary>
		/// Succeeds only when no error is set and Cancelled is unset or false.
		/// </summary>
		public bool IsSuccess => (Error == null && (Cancelled == null || Cancelled.Value == false));

		public bool IsResultShown => !(AdsShowResult == AdsShowResult.NONE);
	}
}
