using global::System;
using global::System.Runtime.CompilerServices;

namespace Com.Google.Android.Gms.Common.Api {
  /// <summary>
  /// <para>An asynchronous callback for a <code>PendingResult</code>. When setting an object as a callback, the type of the result passed is checked against the result type of the <code>PendingResult</code> that the callback is being set on.</para>
  /// </summary>
  /// <java-name>
  /// com/google/android/gms/common/api/ResultCallback
  /// </java-name>
  public interface ResultCallback<R>
    where R : global::Com.Google.Android.Gms.Common.Api.Result {
    /// <summary>
    /// <para>Provides the <code>Result</code> of the corresponding asynchronous operation.</para>
    /// </summary>
    void onResult (R result);
  }
}
